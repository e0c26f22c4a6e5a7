/*
 * Reads and writes a ResourceReferenceMap as an object holding its resource type name and the list
 * of its references. Writing emits one entry per id, and reading rebuilds both the id and name
 * lookups by adding each reference back.
 */
using System;
using System.Linq;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Serializes and deserializes resource reference maps
    /// </summary>
    /// <seealso cref="Newtonsoft.Json.JsonConverter" />
    internal sealed class ResourceReferenceMapConverter : JsonConverter<ResourceReferenceMap>
    {
        public override void WriteJson(JsonWriter writer, ResourceReferenceMap? value, JsonSerializer serializer)
        {
            _ = Ensure.Any.IsNotNull(writer);
            _ = Ensure.Any.IsNotNull(value);
            _ = Ensure.Any.IsNotNull(serializer);

            writer.WriteStartObject();

            writer.WritePropertyName("resourceType");
            // TypeName is the value that ReadJson later resolves through ResourceTypes.Lookup.
            writer.WriteValue(value.ResourceType.TypeName);

            writer.WritePropertyName("references");
            serializer.Serialize(writer, value.References);

            writer.WriteEndObject();
        }

        public override ResourceReferenceMap ReadJson(JsonReader reader, Type objectType, ResourceReferenceMap? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            _ = Ensure.Any.IsNotNull(reader);
            _ = Ensure.Any.IsNotNull(serializer);

            var jObj = JObject.Load(reader);
            // A missing or null resourceType stops the read with ServiceDeskPlusException before
            // any map is built.
            var resourceTypeName = jObj["resourceType"]?.Value<string>() ?? throw ResourceTypeMissingException();
            var resourceType = ResourceTypes.Lookup(resourceTypeName);
            var value = new ResourceReferenceMap(resourceType);

            // An absent or null references list leaves the map empty; otherwise references are
            // added in order, so a later one that shares an id or a name replaces the earlier
            // entry for that key.
            if (jObj["references"]?.ToObject<System.Collections.Generic.IList<ResourceReference>>() is { } refs)
            {
                value.AddRange(refs);
            }

            return value;
        }

        private static Exception ResourceTypeMissingException()
        {
            return new ServiceDeskPlusException($"Resource type property is not defined.");
        }
    }
}
