/*
 * Stores one username and password hash that belong to an access list through AccessListId.
 */
namespace SolmeRex.Panel.Core.Entities;

public class AccessListAuth : BaseEntity
{
    public int AccessListId { get; set; }
    public AccessList AccessList { get; set; } = null!;
    public string Username { get; set; } = string.Empty;
    public string PasswordHash { get; set; } = string.Empty;
}
