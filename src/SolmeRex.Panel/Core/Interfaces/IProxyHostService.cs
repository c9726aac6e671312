/*
 * Defines proxy host operations, each async and cancellable, over shared DTOs: list, get by id,
 * stats, create, update, delete, and toggles for enabled and maintenance state.
 */
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Core.Interfaces;

public interface IProxyHostService
{
    Task<List<ProxyHostDto>> GetAllAsync(CancellationToken ct = default);
    Task<ProxyHostDto?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<ProxyHostStatsDto> GetStatsAsync(CancellationToken ct = default);
    Task<ProxyHostDto> CreateAsync(ProxyHostCreateRequest request, CancellationToken ct = default);
    /// <summary>
    /// Update returns a nullable DTO while both toggles return a non-null one, so callers must
    /// check the update result before using it.
    /// </summary>
    Task<ProxyHostDto?> UpdateAsync(int id, ProxyHostUpdateRequest request, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
    Task<ProxyHostDto> ToggleEnabledAsync(int id, CancellationToken ct = default);
    Task<ProxyHostDto> ToggleMaintenanceAsync(int id, CancellationToken ct = default);
}
