using System;
using System.Linq;

using Evmeto.Zendesk.Library.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evmeto.Zendesk.Library.Model
{
    /// <inheritdoc />
    public class Organization
    {
        /// <summary>
        /// When the organization was created
        /// </summary>
        [JsonProperty("created_at")]
        [Output("Created At (UTC)")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        [Filter(Name = "Created At (UTC)", Id = "created", Type = typeof(DateTime), Operators = FilterOperator.DateTime)]
        public DateTimeOffset? CreatedAtUtc { get; set; }

        /// <summary>
        /// When the organization was created, in local time
        /// </summary>
        [Output(Name = "Created At", Id = "created_at_local")]
        public DateTimeOffset? CreatedAt => CreatedAtUtc?.ToLocalTime();

        /// <summary>
        /// Any details obout the organization, such as the address
        /// </summary>
        [JsonProperty("details")]
        [Output("Details")]
        [Filter(Name = "Details", Id = "details", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Details { get; set; }

        /// <summary>
        /// A list of the organization's domains for which users will be placed in the organization automatically
        /// </summary>
        [JsonProperty("domain_names")]
        [Output("Domain Names")]
        public string[] DomainNames { get; set; }

        /// <summary>
        /// A unique external ID to tie this organization to a record in some external system
        /// </summary>
        [JsonProperty("external_id")]
        [Output("External ID")]
        [Filter(Name = "External ID", Id = "external_id", Operators = FilterOperator.EqualTo | FilterOperator.NotEqualTo)]
        public string ExternalId { get; set; }

        /// <summary>
        /// New tickets from users in this organization are automatically put in this group
        /// </summary>
        [JsonProperty("group_id")]
        [Output("Group ID")]
        public long? GroupId { get; set; }

        /// <summary>
        /// A unique name for the organization
        /// </summary>
        [JsonProperty("name")]
        [Output("Name")]
        [Filter(Name = "Name", Id = "name", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Name { get; set; }

        /// <summary>
        /// Any notes you have about the organization
        /// </summary>
        [JsonProperty("notes")]
        [Output("Notes")]
        [Filter(Name = "Notes", Id = "notes", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Notes { get; set; }

        /// <summary>
        /// Automatically assigned when the organization is created
        /// </summary>
        [JsonProperty("id")]
        [Output("Organization ID")]
        public long? Id { get; set; }

        /// <summary>
        /// Whether end users in this organization are able to see each other's comments on tickets
        /// </summary>
        [JsonProperty("shared_comments")]
        [Output("Shared Comments")]
        public bool SharedComments { get; set; }

        /// <summary>
        /// When true, end users can view tickets requested by other people in their organizations
        /// </summary>
        [JsonProperty("shared_tickets")]
        [Output("Shared Tickets")]
        public bool SharedTickets { get; set; }

        /// <summary>
        /// The tags of the organization
        /// </summary>
        [JsonProperty("tags")]
        [Output("Tags")]
        [Filter(Name = "Tags", Id = "tags", Type = typeof(string), Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string[] Tags { get; set; }

        /// <summary>
        /// When the organization was last updated
        /// </summary>
        [JsonProperty("updated_at")]
        [Output("Updated At (UTC)")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? UpdatedAtUtc { get; set; }

        /// <summary>
        /// When the organization was last updated, in local time
        /// </summary>
        [Output(Name = "Updated At", Id = "updated_at_local")]
        public DateTimeOffset? UpdatedAt => UpdatedAtUtc?.ToLocalTime();
    }
}
