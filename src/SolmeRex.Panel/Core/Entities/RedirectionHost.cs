/*
 * Configures redirecting a set of domains to ForwardDomainName. Defaults are https, HTTP 301 and a
 * kept path, with an optional certificate, forced SSL and raw advanced config text.
 */
namespace SolmeRex.Panel.Core.Entities;

public class RedirectionHost : BaseEntity
{
    public string[] DomainNames { get; set; } = Array.Empty<string>();

    public string ForwardScheme { get; set; } = "https";

    public string ForwardDomainName { get; set; } = string.Empty;

    public int ForwardHttpCode { get; set; } = 301;
    public bool PreservePath { get; set; } = true;
    public bool BlockExploits { get; set; } = true;

    public int? CertificateId { get; set; }
    public Certificate? Certificate { get; set; }
    public bool SslForced { get; set; } = false;

    public string AdvancedConfig { get; set; } = string.Empty;

    public bool Enabled { get; set; } = true;
}
