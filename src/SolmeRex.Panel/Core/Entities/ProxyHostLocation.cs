/*
 * Adds a per-path forwarding target to a proxy host. It defaults to path "/" over http, and
 * ProxyHostId links it to its owning ProxyHost.
 */
namespace SolmeRex.Panel.Core.Entities;

public class ProxyHostLocation : BaseEntity
{
    public int ProxyHostId { get; set; }
    public ProxyHost ProxyHost { get; set; } = null!;

    public string Path { get; set; } = "/";

    public string ForwardScheme { get; set; } = "http";

    public string ForwardHost { get; set; } = string.Empty;
    
    public int ForwardPort { get; set; }

    public string AdvancedConfig { get; set; } = string.Empty;
}
