/*
 * Transfer shapes for proxy hosts: two enums, a full view that flattens certificate and feature
 * flags next to a status, aggregate counts, and separate create and update requests. The create
 * request carries only routing fields, the tier and an optional preset. The update request carries
 * the full editable set, including feature toggles and certificate and access list links. All
 * three host shapes default to http forwarding and the Production tier.
 */
namespace SolmeRex.Shared.Dtos;

public enum ProxyPrivacyTierDto
{
    Development,
    Staging,
    Production
}

public enum ProxyHostStatusDto
{
    Online,
    Offline,
    ExpiringSoon,
    Expired,
    Maintenance
}

public class ProxyHostDto
{
    public int Id { get; set; }
    public string[] DomainNames { get; set; } = Array.Empty<string>();
    public string ForwardScheme { get; set; } = "http";
    public string ForwardHost { get; set; } = string.Empty;
    public int ForwardPort { get; set; }
    /// <summary>
    /// The initializer overrides the enum's zero value, Development, so new instances start at
    /// Production.
    /// </summary>
    public ProxyPrivacyTierDto PrivacyTier { get; set; } = ProxyPrivacyTierDto.Production;
    public bool Enabled { get; set; }
    public bool SslForced { get; set; }
    public int? CertificateId { get; set; }
    public string? CertificateName { get; set; }
    public bool CertValid { get; set; }
    public DateTime? CertExpiresAt { get; set; }
    public bool RateLimitEnabled { get; set; }
    public bool TrafficGateEnabled { get; set; }
    public bool MaintenanceModeEnabled { get; set; }
    public bool TorHiddenServiceEnabled { get; set; }
    public string? TorOnionAddress { get; set; }
    public bool AutoManageDns { get; set; }
    public int? AccessListId { get; set; }
    public ProxyHostStatusDto Status { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? ModifiedAt { get; set; }
}

public class ProxyHostStatsDto
{
    public int Total { get; set; }
    public int Online { get; set; }
    public int SslActive { get; set; }
    public int NeedsAttention { get; set; }
}

public class ProxyHostCreateRequest
{
    public string[] DomainNames { get; set; } = Array.Empty<string>();
    public string ForwardScheme { get; set; } = "http";
    public string ForwardHost { get; set; } = string.Empty;
    /// <summary>
    /// No initializer here, so an omitted port stays 0.
    /// </summary>
    public int ForwardPort { get; set; }
    public ProxyPrivacyTierDto PrivacyTier { get; set; } = ProxyPrivacyTierDto.Production;
    /// <summary>
    /// Optional preset name; this request has no feature flags or certificate link, only routing,
    /// tier and this field.
    /// </summary>
    public string? ServicePreset { get; set; }
}

/// <summary>
/// Carries the fields of ProxyHostDto except Id, certificate name, validity and expiry, onion
/// address, status and the timestamps, and adds AdvancedConfig.
/// </summary>
public class ProxyHostUpdateRequest
{
    public string[] DomainNames { get; set; } = Array.Empty<string>();
    public string ForwardScheme { get; set; } = "http";
    public string ForwardHost { get; set; } = string.Empty;
    public int ForwardPort { get; set; }
    public ProxyPrivacyTierDto PrivacyTier { get; set; } = ProxyPrivacyTierDto.Production;
    public bool Enabled { get; set; }
    public bool SslForced { get; set; }
    public int? CertificateId { get; set; }
    public bool RateLimitEnabled { get; set; }
    public bool TrafficGateEnabled { get; set; }
    public bool MaintenanceModeEnabled { get; set; }
    public bool TorHiddenServiceEnabled { get; set; }
    public bool AutoManageDns { get; set; }
    public int? AccessListId { get; set; }

    /// <summary>Null keeps the stored config: the detail page does not load it.</summary>
    public string? AdvancedConfig { get; set; }
}
