/*
 * A named, numbered group as read from JSON, holding its members as GroupsResponse entries, each
 * of which carries its own list of fields.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class RequestTypeFieldGroup
    {
        [JsonPropertyName("id")]
        public Int32 Id { get; set; }

        [JsonPropertyName("name")]
        public String Name { get; set; }

        [JsonPropertyName("fields")]
        public List<GroupsResponse> Fields { get; set; }
    }
}
