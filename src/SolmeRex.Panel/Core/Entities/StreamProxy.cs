/*
 * Maps an incoming port to a forwarding host and port over tcp or udp, with tcp as the default.
 */
namespace SolmeRex.Panel.Core.Entities;

public class StreamProxy : BaseEntity
{
    public int IncomingPort { get; set; }

    public string ForwardingHost { get; set; } = string.Empty;

    public int ForwardingPort { get; set; }

    public string Protocol { get; set; } = "tcp"; // "tcp" or "udp"

    public bool Enabled { get; set; } = true;
}
