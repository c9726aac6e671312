/*
 * Persisted access list: a name, two flags, and its authorization, client-rule and proxy-host
 * collections, each starting as an empty list rather than null.
 */
namespace SolmeRex.Panel.Core.Entities;

public class AccessList : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public bool SatisfyAny { get; set; } = false;
    public bool PassAuth { get; set; } = false;

    public ICollection<AccessListAuth> Authorizations { get; set; } = new List<AccessListAuth>();
    public ICollection<AccessListClient> Clients { get; set; } = new List<AccessListClient>();
    public ICollection<ProxyHost> ProxyHosts { get; set; } = new List<ProxyHost>();
}
