/*
 * Holds the id, key and raw field dictionary of an issue as read from JSON, and derives Created
 * and Updated from the "created" and "updated" entries of that dictionary. Both derived values are
 * JsonIgnore, so they are computed on each read and never serialized.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Raw response to Getting an Issue or Getting Issues
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueResponse
    {
        private Dictionary<string, object> _fields;

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonIgnore]
        public DateTime? Created
        {
            get
            {
                // Only an entry already held as a DateTime counts; a missing entry or one of
                // another type, such as a string, gives null.
                var created = _fields.TryGetValue("created", out var objCreated) && objCreated is DateTime dateCreated
                    ? dateCreated
                    : (DateTime?) null;

                // Converted to local time before trimming, and null passes through unchanged.
                return created.HasValue ? DateTimeExtensions.TrimMilliseconds(created.Value.ToLocalTime()) : (DateTime?) null;
            }
        }

        [JsonIgnore]
        public DateTime? Updated
        {
            get
            {
                // Same rule as Created, applied to the "updated" entry.
                var updated = _fields.TryGetValue("updated", out var objUpdated) && objUpdated is DateTime dateUpdated
                    ? dateUpdated
                    : (DateTime?) null;

                return updated.HasValue ? DateTimeExtensions.TrimMilliseconds(updated.Value.ToLocalTime()) : (DateTime?) null;
            }
        }

        [JsonProperty("fields")]
        public Dictionary<string, object> Fields
        {
            get { return _fields ?? (_fields = new Dictionary<string, object>()); }
            set { _fields = value; }
        }
    }
}
