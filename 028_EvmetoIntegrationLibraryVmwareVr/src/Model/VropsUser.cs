using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

/// <summary>
/// A user account, as returned by the server.
/// </summary>
public class VropsUser
{
    /// <summary>
    /// The server sends "id" as text, not as a number.
    /// </summary>
    [JsonPropertyName("id")]
    public string UserId { get; set; }

    [JsonPropertyName("username")]
    public string Username { get; set; }

    [JsonPropertyName("distinguishedName")]
    public string DistinguishedName { get; set; }

    [JsonPropertyName("emailAddress")]
    public string EmailAddress { get; set; }

    [JsonPropertyName("firstName")]
    public string FirstName { get; set; }

    [JsonPropertyName("lastName")]
    public string LastName { get; set; }

    /// <summary>
    /// This is null when the response has no "rolePermissions" key.
    /// </summary>
    [JsonPropertyName("rolePermissions")]
    public List<RolePermission> RolePermissions { get; set; }
}
