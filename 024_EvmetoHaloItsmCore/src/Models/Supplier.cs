/*
 * Models a supplier deserialized from JSON. It carries contact details, a default contract, and
 * its top-level parent. Every property is tagged SmartOutput, and contact name, support email and
 * top-level name are also flagged orderable. Unlike the other models here, the class is not
 * sealed.
 */
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
  [System.Serializable]
  public class Supplier : NamedResource
  {
    [JsonConstructor]
    public Supplier(int id, string name) : base(id, name)
    {

    }

    [JsonPropertyName("contact_name")]
    [SmartOutput(IsOrderable = true)]
    public string? ContactName { get; set; }

    /// <summary>
    /// Nullable, so a missing or null JSON value stays null rather than becoming zero.
    /// </summary>
    [JsonPropertyName("default_contract_id")]
    [SmartOutput]
    public int? DefaultContractId { get; set; }

    [JsonPropertyName("inactive")]
    [SmartOutput]
    public bool IsInactive { get; set; }

    [JsonPropertyName("phone_number")]
    [SmartOutput]
    public string? PhoneNumber { get; set; }

    [JsonPropertyName("support_email_address")]
    [SmartOutput(IsOrderable = true)]
    public string? SupportEmail { get; set; }

    /// <summary>
    /// Not nullable, so a missing value deserializes as 0, unlike the contract ids.
    /// </summary>
    [JsonPropertyName("toplevel_id")]
    [SmartOutput]
    public int TopLevelId { get; set; }

    [JsonPropertyName("toplevel_name")]
    [SmartOutput(IsOrderable = true)]
    public string? TopLevelName { get; set; }

    [JsonPropertyName("website")]
    [SmartOutput]
    public string? Website { get; set; }

    /// <summary>
    /// Nullable like DefaultContractId, so absence stays distinguishable from 0.
    /// </summary>
    [JsonPropertyName("default_contract_sla_id")]
    [SmartOutput]
    public int? DefaultContractSlaId { get; set; }
  }
}
