/*
 * Models a team deserialized from JSON by id and name, with its department and organization team
 * names and an inactive flag. All properties are tagged SmartOutput, and only the two names are
 * orderable.
 */
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
  [System.Serializable]
  public sealed class Team : NamedResource
  {
    [JsonConstructor]
    public Team(int id, string name) : base(id, name)
    {

    }

    [JsonPropertyName("inactive")]
    [SmartOutput]
    public bool IsInactive { get; set; }


    [JsonPropertyName("department_name")]
    [SmartOutput(IsOrderable = true)]
    public string? DepartmentName { get; set; }

    /// <summary>
    /// Nullable, so a team without a department keeps null instead of 0.
    /// </summary>
    [JsonPropertyName("department_id")]
    [SmartOutput]
    public int? DepartmentId { get; set; }

    [JsonPropertyName("org_team_name")]
    [SmartOutput(IsOrderable = true)]
    public string? OrganizationName { get; set; }
  }
}
