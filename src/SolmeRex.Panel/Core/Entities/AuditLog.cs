namespace SolmeRex.Panel.Core.Entities;

/// <summary>
/// Audit log entry for tracking all configuration changes
/// </summary>
public class AuditLog : BaseEntity
{
    /// <summary>
    /// Identifier of the Edge node where the action occurred
    /// </summary>
    public string NodeId { get; set; } = string.Empty;

    /// <summary>
    /// When the action occurred (UTC)
    /// </summary>
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Authenticated user profile ID that initiated the change (nullable for system operations)
    /// </summary>
    public Guid? ActorUserId { get; set; }

    /// <summary>
    /// Email of the authenticated user (denormalized for display)
    /// </summary>
    public string? ActorEmail { get; set; }

    /// <summary>
    /// Type of event: ConfigurationChange, NginxReload, ConfigTest, SecurityEvent,
    /// Authorization, RateLimit, SyncPush, SyncPull, Payment, ProPlanPurchased, TierCappedCount
    /// </summary>
    public string EventType { get; set; } = string.Empty;

    /// <summary>
    /// Type of entity affected: ProxyHost, RedirectionHost, Certificate, Setting, AccessList, RateLimitPolicy, etc.
    /// </summary>
    public string? EntityType { get; set; }

    /// <summary>
    /// ID of the affected entity (nullable for system-wide changes)
    /// </summary>
    public int? EntityId { get; set; }

    /// <summary>
    /// Friendly name of the affected entity (e.g., "example.com" for a proxy host)
    /// </summary>
    public string? EntityName { get; set; }

    /// <summary>
    /// Action performed: Create, Update, Delete, Enable, Disable, Reload, TestConfig,
    /// Authenticate, Block, RateLimit, SyncFrom, SyncTo, PaymentSucceeded
    /// </summary>
    public string Action { get; set; } = string.Empty;

    /// <summary>
    /// JSON snapshot of the new configuration values after the change
    /// </summary>
    public string? ChangeData { get; set; }

    /// <summary>
    /// JSON snapshot of the previous configuration values before the change
    /// </summary>
    public string? PreviousData { get; set; }

    /// <summary>
    /// Whether the action succeeded
    /// </summary>
    public bool Success { get; set; } = true;

    /// <summary>
    /// Error message if the action failed
    /// </summary>
    public string? ErrorMessage { get; set; }

    /// <summary>
    /// Link to the SyncOperation that initiated this change (nullable for direct API changes)
    /// </summary>
    public Guid? SyncOperationId { get; set; }

    /// <summary>
    /// IP address of the client that initiated the action
    /// </summary>
    public string? IpAddress { get; set; }

    /// <summary>
    /// The individual TLS fingerprint string that triggered a block or whitelist bypass.
    /// Null for non-cert-mismatch events.
    /// </summary>
    public string? Metadata { get; set; }
}
