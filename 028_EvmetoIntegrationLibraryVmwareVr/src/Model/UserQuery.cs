/*
 * Optional filters for user lookups by ID, role name or username.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class UserQuery
{
    public List<string>? UserId { get; set; }

    public List<string>? RoleName { get; set; }

    public List<string>? Username { get; set; }
}
