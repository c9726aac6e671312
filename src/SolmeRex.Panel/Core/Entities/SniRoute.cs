namespace SolmeRex.Panel.Core.Entities;

/// <summary>
/// Maps incoming TLS connections by SNI hostname to backend services via HaProxy.
/// Enables multiple services on a single port (e.g., 443) based on the domain
/// name the client requests, without terminating TLS at HaProxy.
/// </summary>
public class SniRoute : BaseEntity
{
    /// <summary>The TCP port HaProxy listens on (e.g., 443, 8443).</summary>
    public int ListenPort { get; set; }

    /// <summary>SNI hostname pattern to match (supports wildcards: *.example.com).</summary>
    public string SniHostname { get; set; } = string.Empty;

    /// <summary>Backend host to forward matching connections to.</summary>
    public string BackendHost { get; set; } = string.Empty;

    /// <summary>Backend port to forward matching connections to.</summary>
    public int BackendPort { get; set; }

    /// <summary>Backend protocol: "tcp" or "http".</summary>
    public string BackendProtocol { get; set; } = "tcp";

    /// <summary>Whether HaProxy should terminate TLS and forward as plaintext.</summary>
    public bool TerminateTls { get; set; } = false;

    /// <summary>SSL certificate ID for TLS termination mode.</summary>
    public int? CertificateId { get; set; }
    public Certificate? Certificate { get; set; }

    /// <summary>If true, this route is the default for unmatched connections on this port.</summary>
    public bool IsDefault { get; set; } = false;

    /// <summary>Maximum concurrent connections to this backend. null = unlimited.</summary>
    public int? MaxConnections { get; set; }

    /// <summary>Connection timeout in seconds.</summary>
    public int? ConnectTimeoutSeconds { get; set; }

    /// <summary>Transfer timeout in seconds.</summary>
    public int? TimeoutSeconds { get; set; }

    /// <summary>Health check type: "tcp", "http", or "none".</summary>
    public string HealthCheckType { get; set; } = "tcp";

    /// <summary>Interval between health checks in seconds.</summary>
    public int? HealthCheckIntervalSeconds { get; set; }

    /// <summary>Whether this route is active.</summary>
    public bool Enabled { get; set; } = true;

    /// <summary>Friendly label for the haproxy config section header.</summary>
    public string? Label { get; set; }
}
