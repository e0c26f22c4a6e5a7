/*
 * Maps a status from JSON. Its statusCategory may arrive as a nested object or as a plain value,
 * and a private converter flattens it into one string property.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueStatus
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("statusCategory")]
        [JsonConverter(typeof(StatusCategoryConverter))]
        public string Category { get; set; }

        public override string ToString() => $"{Name} ({Id})";

        private sealed class StatusCategoryConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(string);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                // An object keeps its compact JSON text, so {"key":"done"} is stored as that
                // literal string. Any other token, such as a string or a number, is converted to
                // its string value.
                return token.Type == JTokenType.Object ? token.ToString(Formatting.None) : token.ToObject<string>();
            }

            /// <summary>
            /// Writes the stored text back as a plain JSON string value.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue((string)value);
        }
    }
}
