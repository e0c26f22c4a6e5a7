using System;

using Evmeto.Zendesk.Library.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evmeto.Zendesk.Library.Model
{
    /// <inheritdoc />
    public class Group
    {
        /// <summary>
        /// When the group was created
        /// </summary>
        [JsonProperty("created_at")]
        [Output("Created At (UTC)")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        [Filter(Name = "Created At (UTC)", Id = "created", Type = typeof(DateTime), Operators = FilterOperator.DateTime)]
        public DateTimeOffset? CreatedAtUtc { get; set; }

        /// <summary>
        /// When the group was created, in local time
        /// </summary>
        [Output(Name = "Created At", Id = "created_at_local")]
        public DateTimeOffset? CreatedAt => CreatedAtUtc?.ToLocalTime();

        /// <summary>
        /// True if this group has been deleted
        /// </summary>
        [JsonProperty("deleted")]
        [Output("Deleted")]
        public bool Deleted { get; set; }

        /// <summary>
        /// Automatically assigned when the group is created
        /// </summary>
        [JsonProperty("id")]
        [Output("Group ID")]
        public long? Id { get; set; }

        /// <summary>
        /// The group name
        /// </summary>
        [JsonProperty("name")]
        [Output("Name")]
        [Filter(Name = "Name", Id = "name", Operators = FilterOperator.Matches | FilterOperator.DoesNotMatch)]
        public string Name { get; set; }

        /// <summary>
        /// When the group was last updated
        /// </summary>
        [JsonProperty("updated_at")]
        [Output("Updated At (UTC)")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? UpdatedAtUtc { get; set; }

        /// <summary>
        /// When the group was last updated, in local time
        /// </summary>
        [Output(Name = "Updated At", Id = "updated_at_local")]
        public DateTimeOffset? UpdatedAt => UpdatedAtUtc?.ToLocalTime();
    }
}
