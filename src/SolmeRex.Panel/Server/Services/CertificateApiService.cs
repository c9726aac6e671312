/*
 * Calls the certificate endpoints of a remote HTTP API with JSON bodies, mapping each
 * ICertificateService operation to one request on the injected HttpClient. The relative paths need
 * the client's BaseAddress to be set.
 */
using System.Net.Http.Json;
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Services;

/// <summary>Panel-side typed client for managing TLS certificates via the SolmeRex.API.</summary>
public sealed class CertificateApiService : ICertificateService
{
    private readonly HttpClient _http;
    private const string Base = "api/solmerex/certificates";
    public CertificateApiService(HttpClient http) { _http = http; }

    /// <summary>
    /// A JSON null body becomes an empty list rather than null.
    /// </summary>
    public async Task<List<CertificateDto>> GetAllAsync(CancellationToken ct = default)
        => await _http.GetFromJsonAsync<List<CertificateDto>>(Base, ct) ?? new();

    /// <summary>
    /// GetFromJsonAsync throws on a non-success status, so null here means the body itself was JSON
    /// null.
    /// </summary>
    public Task<CertificateDto?> GetByIdAsync(int id, CancellationToken ct = default)
        => _http.GetFromJsonAsync<CertificateDto>($"{Base}/{id}", ct);

    public async Task<CertificateStatsDto> GetStatsAsync(CancellationToken ct = default)
        => await _http.GetFromJsonAsync<CertificateStatsDto>("api/solmerex/certificates/stats", ct)
           ?? new CertificateStatsDto();

    public async Task<CertificateDto> RequestAsync(CertificateCreateRequest request, CancellationToken ct = default)
    {
        var res = await _http.PostAsJsonAsync(Base, request, ct);
        // Unlike renewal, a failed request reports the response body as the exception message
        // together with the status code.
        if (!res.IsSuccessStatusCode) throw new HttpRequestException(await res.Content.ReadAsStringAsync(ct), null, res.StatusCode);
        // The ! only silences the nullable warning; it does not check that a certificate came
        // back.
        return (await res.Content.ReadFromJsonAsync<CertificateDto>(ct))!;
    }

    public async Task<CertificateDto> RenewAsync(int id, CancellationToken ct = default)
    {
        var res = await _http.PostAsync($"{Base}/{id}/renew", null, ct);
        res.EnsureSuccessStatusCode();
        return (await res.Content.ReadFromJsonAsync<CertificateDto>(ct))!;
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        var res = await _http.DeleteAsync($"{Base}/{id}", ct);
        res.EnsureSuccessStatusCode();
    }
}
