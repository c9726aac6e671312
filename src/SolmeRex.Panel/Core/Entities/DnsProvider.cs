namespace SolmeRex.Panel.Core.Entities;

public class DnsProviderConfig : BaseEntity
{
    public string Name { get; set; } = string.Empty;

    public string ProviderType { get; set; } = "technitium";

    public bool IsEnabled { get; set; } = true;
    public bool IsActive { get; set; } = false;

    public string ApiBaseUrl { get; set; } = string.Empty;

    public string ApiToken { get; set; } = string.Empty;

    public string DefaultZone { get; set; } = string.Empty;

    public int DefaultTtl { get; set; } = 300;

    // Target configuration (where DNS records should point)
    public string? TargetIpAddress { get; set; } // IPv4 address for A records

    public string? TargetIpv6Address { get; set; } // IPv6 address for AAAA records

    public bool UseCname { get; set; } = false; // Use CNAME instead of A record

    public string? DefaultCnameTarget { get; set; } // CNAME target

    public bool CreateAaaaRecords { get; set; } = false; // Also create IPv6 AAAA records

    // Additional settings
    public string? Description { get; set; }

    // Metadata
    public DateTime? LastTestedAt { get; set; }
    public bool? LastTestSuccess { get; set; }
    public string? LastTestError { get; set; }

    // Navigation properties
    public ICollection<DnsRecord> DnsRecords { get; set; } = new List<DnsRecord>();
}
