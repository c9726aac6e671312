/*
 * Defines certificate operations for the panel, each async with an optional cancellation token:
 * list, get by id, stats, request, renew and delete, all exchanged as shared DTOs.
 */
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Core.Interfaces;

public interface ICertificateService
{
    Task<List<CertificateDto>> GetAllAsync(CancellationToken ct = default);
    Task<CertificateDto?> GetByIdAsync(int id, CancellationToken ct = default);
    Task<CertificateStatsDto> GetStatsAsync(CancellationToken ct = default);
    Task<CertificateDto> RequestAsync(CertificateCreateRequest request, CancellationToken ct = default);
    Task<CertificateDto> RenewAsync(int id, CancellationToken ct = default);
    Task DeleteAsync(int id, CancellationToken ct = default);
}
