/*
 * Maps IProxyHostService onto the proxy-host endpoints of a remote HTTP API, one JSON request per
 * operation through the injected HttpClient, with relative paths under Base. Every write checks
 * the status with EnsureSuccessStatusCode, so on failure callers get an HttpRequestException that
 * carries the status code but not the response body.
 */
using System.Net.Http.Json;
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Services;

/// <summary>Panel-side typed client for managing proxy hosts via the SolmeRex.API.</summary>
public sealed class ProxyHostApiService : IProxyHostService
{
    private readonly HttpClient _http;
    private const string Base = "api/solmerex/proxy-hosts";
    public ProxyHostApiService(HttpClient http) { _http = http; }

    /// <summary>
    /// A JSON null body becomes an empty list rather than null.
    /// </summary>
    public async Task<List<ProxyHostDto>> GetAllAsync(CancellationToken ct = default)
        => await _http.GetFromJsonAsync<List<ProxyHostDto>>(Base, ct) ?? new();

    /// <summary>
    /// A non-success status throws; null is returned only when the body is JSON null.
    /// </summary>
    public Task<ProxyHostDto?> GetByIdAsync(int id, CancellationToken ct = default)
        => _http.GetFromJsonAsync<ProxyHostDto>($"{Base}/{id}", ct);

    /// <summary>
    /// A JSON null body yields a default-constructed stats object, and this path is written out in
    /// full rather than built from Base.
    /// </summary>
    public async Task<ProxyHostStatsDto> GetStatsAsync(CancellationToken ct = default)
        => await _http.GetFromJsonAsync<ProxyHostStatsDto>("api/solmerex/proxy-hosts/stats", ct) ?? new ProxyHostStatsDto();

    public async Task<ProxyHostDto> CreateAsync(ProxyHostCreateRequest request, CancellationToken ct = default)
    {
        var res = await _http.PostAsJsonAsync(Base, request, ct);
        res.EnsureSuccessStatusCode();
        // The ! only silences the nullable warning; it does not check that a host came back.
        return (await res.Content.ReadFromJsonAsync<ProxyHostDto>(ct))!;
    }

    public async Task<ProxyHostDto> UpdateAsync(int id, ProxyHostUpdateRequest request, CancellationToken ct = default)
    {
        var res = await _http.PutAsJsonAsync($"{Base}/{id}", request, ct);
        res.EnsureSuccessStatusCode();
        return (await res.Content.ReadFromJsonAsync<ProxyHostDto>(ct))!;
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        var res = await _http.DeleteAsync($"{Base}/{id}", ct);
        res.EnsureSuccessStatusCode();
    }

    public async Task<ProxyHostDto?> ToggleEnabledAsync(int id, CancellationToken ct = default)
    {
        // The toggle posts no content, and the result stays nullable, so callers must handle a
        // JSON null body.
        var res = await _http.PostAsync($"{Base}/{id}/toggle-enabled", null, ct);
        res.EnsureSuccessStatusCode();
        return await res.Content.ReadFromJsonAsync<ProxyHostDto>(ct);
    }

    public async Task<ProxyHostDto?> ToggleMaintenanceAsync(int id, CancellationToken ct = default)
    {
        // Follows the same pattern as ToggleEnabledAsync, on the maintenance endpoint.
        var res = await _http.PostAsync($"{Base}/{id}/toggle-maintenance", null, ct);
        res.EnsureSuccessStatusCode();
        return await res.Content.ReadFromJsonAsync<ProxyHostDto>(ct);
    }
}
