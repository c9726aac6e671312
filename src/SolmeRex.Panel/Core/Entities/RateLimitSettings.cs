/*
 * Holds global rate-limit defaults, off by default, allowing 100 requests per 60-second window
 * under the fixed-window policy.
 */
namespace SolmeRex.Panel.Core.Entities;

public class RateLimitSettings : BaseEntity
{
    public bool IsEnabled { get; set; } = false;
    public int DefaultRequestsPerMinute { get; set; } = 100;
    public int DefaultWindowSizeSeconds { get; set; } = 60;
    public RateLimitPolicyType PolicyType { get; set; } = RateLimitPolicyType.FixedWindow;

    /// <summary>
    /// All whitelisted IPs are kept in one comma-separated string; an empty string holds no
    /// entries.
    /// </summary>
    public string WhitelistIps { get; set; } = string.Empty; // Comma separated IPs

    public string? RateLimitExceededMessage { get; set; }
}

public enum RateLimitPolicyType
{
    FixedWindow,
    SlidingWindow,
    TokenBucket,
    Concurrency
}
