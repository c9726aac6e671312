namespace SolmeRex.Panel.Core.Entities;

public class ExternalLog : BaseEntity
{
    public string SourceHost { get; set; } = string.Empty;
    public string SourceIP { get; set; } = string.Empty;
    public string Severity { get; set; } = "info"; // critical, warning, info, debug
    public string Facility { get; set; } = "syslog"; // syslog, sgslog, nginx, haproxy, sgguard
    public string Message { get; set; } = string.Empty;
    public string? RawMessage { get; set; } // Original unparsed message
    public string? Metadata { get; set; } // JSON metadata for structured logging fields
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;

    // Notification tracking
    public bool NotificationSent { get; set; }
    public DateTime? NotificationSentAt { get; set; }
}
