/*
 * Tracks one DNS record tied to both a proxy host and a DNS provider config, along with its sync
 * state, last error, last sync time and retry count.
 */
namespace SolmeRex.Panel.Core.Entities;

public class DnsRecord : BaseEntity
{
    public int ProxyHostId { get; set; }
    public ProxyHost ProxyHost { get; set; } = null!;

    public int DnsProviderConfigId { get; set; }
    public DnsProviderConfig DnsProviderConfig { get; set; } = null!;

    public string Hostname { get; set; } = string.Empty;

    public string Zone { get; set; } = string.Empty;

    public string RecordType { get; set; } = "A"; // "A", "CNAME", "TXT", etc.

    public string RecordValue { get; set; } = string.Empty; // IP address or CNAME target

    /// <summary>
    /// Defaults to 0 here; no provider default TTL is copied in by this class.
    /// </summary>
    public int Ttl { get; set; }

    /// <summary>
    /// Starts as "Pending"; any other status values are set outside this class.
    /// </summary>
    public string SyncStatus { get; set; } = "Pending";

    public string? LastError { get; set; }
    public DateTime? LastSyncedAt { get; set; }

    public int RetryCount { get; set; }
}
