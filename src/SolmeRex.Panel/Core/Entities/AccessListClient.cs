/*
 * Holds one address rule of an access list, with its directive defaulting to allow.
 */
namespace SolmeRex.Panel.Core.Entities;

public class AccessListClient : BaseEntity
{
    public int AccessListId { get; set; }
    public AccessList AccessList { get; set; } = null!;
    public string Directive { get; set; } = "allow";
    public string Address { get; set; } = string.Empty;
}
