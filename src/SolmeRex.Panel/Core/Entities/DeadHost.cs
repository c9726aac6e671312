/*
 * Lists domain names with an optional certificate link and an enabled flag, on by default.
 */
namespace SolmeRex.Panel.Core.Entities;

public class DeadHost : BaseEntity
{
    public string[] DomainNames { get; set; } = Array.Empty<string>();

    public int? CertificateId { get; set; }
    public Certificate? Certificate { get; set; }

    public bool Enabled { get; set; } = true;
}
