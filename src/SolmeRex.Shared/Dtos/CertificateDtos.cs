/*
 * Transfer shapes for certificates: a status enum, a per-certificate view, aggregate counts, and a
 * creation request whose defaults ask for the http-01 challenge with auto-renewal on.
 */
namespace SolmeRex.Shared.Dtos;

public enum CertificateStatusDto
{
    Valid,
    ExpiringSoon,
    Expired,
    Pending,
    Failed
}

public class CertificateDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string[] DomainNames { get; set; } = Array.Empty<string>();
    public bool IsWildcard { get; set; }
    public string? ChallengeType { get; set; }
    public bool IsAutoRenew { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public int DaysUntilExpiry { get; set; }
    public CertificateStatusDto Status { get; set; }
}

public class CertificateStatsDto
{
    public int Total { get; set; }
    public int Valid { get; set; }
    public int Expiring { get; set; }
    public int Expired { get; set; }
}

public class CertificateCreateRequest
{
    public string Name { get; set; } = string.Empty;
    public string[] DomainNames { get; set; } = Array.Empty<string>();
    /// <summary>
    /// The initializers keep "http-01" and auto-renewal on when a client leaves these fields out,
    /// since they run at construction before any supplied values are set.
    /// </summary>
    public string ChallengeType { get; set; } = "http-01";
    public string? AcmeEmail { get; set; }
    public bool IsAutoRenew { get; set; } = true;
}
