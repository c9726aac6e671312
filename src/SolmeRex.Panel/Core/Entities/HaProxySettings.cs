namespace SolmeRex.Panel.Core.Entities;

public class HaProxySettings : BaseEntity
{
    public bool Enabled { get; set; }
    public string ConfigPath { get; set; } = "/etc/haproxy/haproxy.cfg";

    public int GlobalMaxConnections { get; set; } = 10000;
    public int DefaultConnectTimeoutMs { get; set; } = 5000;
    public int DefaultClientTimeoutMs { get; set; } = 50000;
    public int DefaultServerTimeoutMs { get; set; } = 50000;

    public bool StatsEnabled { get; set; } = true;
    public int StatsPort { get; set; } = 8404;
    public string StatsBindAddress { get; set; } = "127.0.0.1";

    // Connection logging
    public bool LogConnectionMetadata { get; set; }
    public int LogRetentionDays { get; set; } = 7;

    // Security: reject TLS connections with unrecognized SNI
    public bool RejectUnmatchedSni { get; set; } = true;

    // Default health check interval
    public int DefaultHealthCheckIntervalSeconds { get; set; } = 5;

    // Process management mode: "auto" (systemctl), "manual" (show commands), or "disabled"
    public string ProcessMode { get; set; } = "auto";
}
