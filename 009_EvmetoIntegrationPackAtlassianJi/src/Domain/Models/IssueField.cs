/*
 * Describes one field definition as read from JSON, with opt-in serialization of the attributed
 * members. ClauseNames and Schema are created on first read, so callers never get null from them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueField
    {
        private FieldSchema _schema;
        private List<string> _clauseNames;

        [JsonProperty("clauseNames")]
        public List<string> ClauseNames
        {
            // Assigning null only resets the list; the next read builds a fresh empty one.
            get => _clauseNames ?? (_clauseNames = new List<string>());
            set => _clauseNames = value;
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("custom")]
        public bool IsCustom { get; set; }

        [JsonProperty("navigable")]
        public bool IsNavigable { get; set; }

        [JsonProperty("orderable")]
        public bool IsOrderable { get; set; }

        [JsonProperty("searchable")]
        public bool IsSearchable { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("schema")]
        public FieldSchema Schema
        {
            get => _schema ?? (_schema = new FieldSchema());
            set => _schema = value;
        }

        /// <summary>
        /// A field without an Id prints as an empty string, not null.
        /// </summary>
        public override string ToString() => Id ?? "";
    }
}
