namespace SolmeRex.Panel.Core.Entities;

public class ProxyHostMetric
{
    public int Id { get; set; }
    public Guid TenantId { get; set; }

    /// <summary>
    /// Foreign key linking to the proxy host that generated these metrics.
    /// </summary>
    public int ProxyHostId { get; set; }
    public ProxyHost ProxyHost { get; set; } = null!;

    /// <summary>
    /// The aggregation window start time (UTC).
    /// </summary>
    public DateTime PeriodStart { get; set; }

    /// <summary>
    /// Total number of requests in this period.
    /// </summary>
    public long RequestCount { get; set; }

    /// <summary>
    /// Total bytes sent (body bytes) in this period.
    /// </summary>
    public long BytesSent { get; set; }

    /// <summary>
    /// Count of 2xx success responses.
    /// </summary>
    public int Status2xx { get; set; }

    /// <summary>
    /// Count of 3xx redirect responses.
    /// </summary>
    public int Status3xx { get; set; }

    /// <summary>
    /// Count of 4xx client error responses.
    /// </summary>
    public int Status4xx { get; set; }

    /// <summary>
    /// Count of 5xx server error responses.
    /// </summary>
    public int Status5xx { get; set; }

    public DateTime CreatedAt { get; set; }
}
