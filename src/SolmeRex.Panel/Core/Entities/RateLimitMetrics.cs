/*
 * Records per-IP counts of allowed and blocked requests for one time window, optionally per
 * domain, and whether that IP was whitelisted.
 */
namespace SolmeRex.Panel.Core.Entities;

public class RateLimitMetrics : BaseEntity
{
    public string IpAddress { get; set; } = string.Empty;
    public string? Domain { get; set; }
    public int RequestsBlocked { get; set; }
    public int RequestsAllowed { get; set; }
    public DateTime WindowStart { get; set; }
    public DateTime WindowEnd { get; set; }
    public bool WasWhitelisted { get; set; }
}
