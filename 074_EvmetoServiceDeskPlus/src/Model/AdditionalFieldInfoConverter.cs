/*
 * Reads and writes the fields list as a JSON object whose only handled property is "request", an
 * array of field descriptions; reading fills the field collection through AddRequestFields and
 * writing serializes the Request view back under that same name.
 */
using System.Collections.Generic;
using EnsureThat;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.ServiceDeskPlus.Model
{
    internal sealed class AdditionalFieldInfoConverter : JsonConverter<AdditionalFieldInfo>
    {
        public override AdditionalFieldInfo ReadJson(JsonReader reader, System.Type objectType, AdditionalFieldInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            Ensure.That(reader).IsNotNull();
            Ensure.That(serializer).IsNotNull();

            // Reusing an existing instance means the fields read here are merged into it, and a
            // field with the same Name replaces the one it already held.
            var result = existingValue ?? new AdditionalFieldInfo();

            var xml = JObject.Load(reader);
            var requestFields = xml["request"];
            // A missing "request" property leaves the result with whatever fields it already had.
            if (requestFields != null)
            {
                var request = requestFields.ToObject<ICollection<ResourceFieldInfo>>();

                result.AddRequestFields(request);
            }

            return result;
        }

        public override void WriteJson(JsonWriter writer, AdditionalFieldInfo value, JsonSerializer serializer)
        {
            Ensure.That(writer).IsNotNull();
            Ensure.That(value).IsNotNull();
            Ensure.That(serializer).IsNotNull();

            writer.WriteStartObject();
            writer.WritePropertyName("request");
            serializer.Serialize(writer, value.Request);
            writer.WriteEndObject();
        }
    }
}
