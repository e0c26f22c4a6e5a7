/*
 * Maps one JSON roleName entry to the RoleName property.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class RolePermission
{
    [JsonPropertyName("roleName")]
    public string RoleName { get; set; }
}
