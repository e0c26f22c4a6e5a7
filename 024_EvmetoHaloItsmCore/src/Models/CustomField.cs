using System;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// A custom field value sent with a new or changed ticket.
    /// </summary>
    [Serializable]
    public sealed class CustomField
    {
        public CustomField(int id, object value)
        {
            Id = id;
            Value = value;
        }

        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("value")]
        public object Value { get; set; }
    }

    /// <summary>
    /// A custom field as a ticket returns it: its id, label and the value as displayed.
    /// </summary>
    [Serializable]
    public sealed class CustomFieldValue : NamedResource
    {
        [JsonConstructor]
        public CustomFieldValue(int id, string name) : base(id, name)
        {
        }

        [JsonPropertyName("label")]
        public string Label { get; set; }

        [JsonPropertyName("display")]
        public string Display { get; set; }
    }

    /// <summary>
    /// A team an agent belongs to.
    /// </summary>
    [Serializable]
    public sealed class AgentTeam
    {
        [JsonPropertyName("team_id")]
        public int TeamId { get; set; }

        [JsonPropertyName("team")]
        public string Name { get; set; }

        public override string ToString() => Name;
    }

    /// <summary>
    /// A postal address, as a ticket's delivery address.
    /// </summary>
    [Serializable]
    public sealed class Address
    {
        [JsonPropertyName("line1")]
        public string Line1 { get; set; }

        [JsonPropertyName("line2")]
        public string Line2 { get; set; }

        [JsonPropertyName("line3")]
        public string Line3 { get; set; }

        [JsonPropertyName("line4")]
        public string Line4 { get; set; }

        [JsonPropertyName("postcode")]
        public string PostCode { get; set; }
    }

    /// <summary>
    /// A field of a ticket type as the web API describes it (TicketFieldResponseExtensions.Map).
    /// </summary>
    [Serializable]
    public sealed class TicketFieldResponse
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("label")]
        public string Label { get; set; }

        [JsonPropertyName("custom")]
        public bool IsCustom { get; set; }

        [JsonPropertyName("type")]
        public FieldType FieldType { get; set; }

        [JsonPropertyName("secure")]
        public bool IsSecure { get; set; }

        [JsonPropertyName("readonly")]
        public bool IsReadonly { get; set; }

        [JsonPropertyName("lookup")]
        public LookupType? LookupType { get; set; }

        [JsonPropertyName("values")]
        public System.Collections.Generic.List<NamedResource> Values { get; set; }
    }
}
