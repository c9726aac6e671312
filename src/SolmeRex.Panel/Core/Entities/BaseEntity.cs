namespace SolmeRex.Panel.Core.Entities;

public abstract class BaseEntity
{
    public int Id { get; set; }

    /// <summary>
    /// Tenant identifier for multi-tenant SaaS isolation
    /// </summary>
    public Guid TenantId { get; set; }

    /// <summary>
    /// When this entity was created (UTC) - uses CreatedAt to match existing database schema
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// When this entity was last modified (UTC) - set by EF interceptor on each save
    /// </summary>
    public DateTime? ModifiedAt { get; set; }

    /// <summary>
    /// Authenticated user profile ID that created this record (nullable for system operations)
    /// </summary>
    public Guid? CreatedByUserId { get; set; }

    /// <summary>
    /// Timestamp of the last change for conflict resolution: higher wins, node_id tie-breaking
    /// </summary>
    public DateTimeOffset LastModifiedTimestamp { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// Node identifier that made the last change (for conflict resolution)
    /// </summary>
    public string? LastModifiedByNode { get; set; }
}
