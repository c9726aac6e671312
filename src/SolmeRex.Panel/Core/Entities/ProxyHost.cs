namespace SolmeRex.Panel.Core.Entities;

public class ProxyHost : BaseEntity
{
    public string[] DomainNames { get; set; } = Array.Empty<string>();

    public string ForwardScheme { get; set; } = "http";

    public string ForwardHost { get; set; } = string.Empty;
    
    public int ForwardPort { get; set; }

    public bool CachingEnabled { get; set; }
    public bool BlockExploits { get; set; } = true;
    public bool AllowWebsocketUpgrade { get; set; } = true;
    public bool Http2Support { get; set; } = false;
    public bool HstsEnabled { get; set; } = false;
    public bool HstsSubdomains { get; set; } = false;

    public int? CertificateId { get; set; }
    public Certificate? Certificate { get; set; }
    public bool SslForced { get; set; } = false;

    public int? AccessListId { get; set; }
    public AccessList? AccessList { get; set; }

    public string AdvancedConfig { get; set; } = string.Empty;

    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Privacy tier controlling what connection data is logged.
    /// Development = full metadata, Staging = PII-masked, Production = minimal/no IPs.
    /// </summary>
    public ProxyPrivacyTier PrivacyTier { get; set; } = ProxyPrivacyTier.Production;

    /// <summary>
    /// Per-host rate limit toggle. Uses global defaults when no custom limits are set.
    /// </summary>
    public bool RateLimitEnabled { get; set; } = false;

    /// <summary>
    /// Override global rate limit settings for this host.
    /// </summary>
    public bool UseCustomRateLimit { get; set; } = false;

    /// <summary>
    /// Host-specific requests per minute limit.
    /// </summary>
    public int? CustomRequestsPerMinute { get; set; }

    /// <summary>
    /// Host-specific sliding window size in seconds.
    /// </summary>
    public int? CustomWindowSizeSeconds { get; set; }

    /// <summary>
    /// Comma-separated IPs that bypass rate limiting for this host.
    /// Merged with global whitelist at runtime.
    /// </summary>
    public string? CustomWhitelistIps { get; set; }

    /// <summary>
    /// Override global max body size for this host.
    /// </summary>
    public bool UseCustomMaxBodySize { get; set; } = false;

    /// <summary>
    /// Host-specific max request body size in megabytes.
    /// </summary>
    public int? CustomMaxBodySizeMB { get; set; }

    /// <summary>
    /// Override global timeout settings for this host.
    /// </summary>
    public bool UseCustomTimeouts { get; set; } = false;

    /// <summary>
    /// Host-specific proxy connect timeout in seconds.
    /// </summary>
    public int? CustomConnectTimeoutSeconds { get; set; }

    /// <summary>
    /// Host-specific proxy send timeout in seconds.
    /// </summary>
    public int? CustomSendTimeoutSeconds { get; set; }

    /// <summary>
    /// Host-specific proxy read timeout in seconds.
    /// </summary>
    public int? CustomReadTimeoutSeconds { get; set; }

    /// <summary>
    /// Toggle SilverTRACE admin-triggered traffic blocking.
    /// When enabled and a TrafficGateRule is active for this host, nginx serves a 503 response.
    /// </summary>
    public bool TrafficGateEnabled { get; set; } = false;

    /// <summary>
    /// Manual maintenance mode toggle. When enabled, nginx serves 503 Maintenance for all requests.
    /// Overrides all other routing until disabled.
    /// </summary>
    public bool MaintenanceModeEnabled { get; set; } = false;

    /// <summary>
    /// Quick-select preset for service-specific nginx configurations.
    /// Values: "blazor-wasm", "blazor-server", "rdp-web", "file-downloads", "custom"
    /// </summary>
    public string? ServicePreset { get; set; }

    /// <summary>
    /// Disable response buffering (proxy_buffering off). Keeps streaming continuous to
    /// the client — not just the first chunk. Required for apps with continuous data
    /// streaming (e.g. Blazor Server SignalR).
    /// </summary>
    public bool DisableResponseBuffering { get; set; } = false;

    /// <summary>
    /// Client request body buffer size in KB. Set higher (e.g. 1024 = 1MB) for apps
    /// that send large request bodies (Blazor Server circuit metadata).
    /// null = use nginx default (8KB or 16KB).
    /// </summary>
    public int? ClientBodyBufferSizeKB { get; set; }

    /// <summary>
    /// Enable comprehensive Blazor WebAssembly optimization (disable compression, optimize WASM MIME types, cache _framework files).
    /// </summary>
    public bool EnableBlazorWasmOptimization { get; set; } = false;

    /// <summary>
    /// Enables Blazor Server-specific performance optimizations on nginx.
    /// </summary>
    public bool EnableBlazorServerOptimization { get; set; } = false;

    /// <summary>
    /// Enables file download optimizations on nginx.
    /// </summary>
    public bool EnableFileDownloadOptimization { get; set; } = false;

    /// <summary>
    /// Marks this host as the proxy for the step-ca certificate authority.
    /// </summary>
    public bool IsStepCaProxy { get; set; } = false;

    /// <summary>
    /// When true, this host is exposed as a Tor hidden service.
    /// </summary>
    public bool TorHiddenServiceEnabled { get; set; } = false;

    /// <summary>
    /// Tor hidden service name.
    /// </summary>
    public string? TorServiceName { get; set; }

    /// <summary>
    /// The .onion address of the hidden service.
    /// </summary>
    public string? TorOnionAddress { get; set; }

    /// <summary>
    /// Port that the Tor hidden service exposes.
    /// </summary>
    public int? TorHiddenServicePort { get; set; }

    /// <summary>
    /// Route outgoing connections from the backend service through Tor.
    /// </summary>
    public bool TorOutboundEnabled { get; set; } = false;

    /// <summary>
    /// Routing mode when TorOutboundEnabled is true.
    /// </summary>
    public string? TorRoutingMode { get; set; }

    /// <summary>
    /// Number of circuits to maintain for load balancing when outbound routing is enabled.
    /// </summary>
    public int? TorCircuitCount { get; set; }

    /// <summary>
    /// When true, automatically creates and manages DNS A records for this proxy host
    /// via the configured DnsProviderConfig (Technitium). Records are synced when domain names change.
    /// </summary>
    public bool AutoManageDns { get; set; } = false;

    /// <summary>
    /// Request buffering toggle. When true (default), the full request body is buffered
    /// before forwarding. When false, the request body is streamed directly to the backend.
    /// </summary>
    public bool EnableRequestBuffering { get; set; } = true;

    /// <summary>
    /// Backend port used when this host proxies the step-ca certificate authority.
    /// </summary>
    public int StepCaBackendPort { get; set; } = 443;

    /// <summary>
    /// Disable auto-generated location blocks.
    /// </summary>
    public bool? DisableAutoGeneratedLocations { get; set; }

    public ICollection<ProxyHostLocation> Locations { get; set; } = new List<ProxyHostLocation>();
    public ICollection<DnsRecord> DnsRecords { get; set; } = new List<DnsRecord>();
}

public enum ProxyPrivacyTier
{
    Development,
    Staging,
    Production
}
