/*
 * Writes ServiceDeskInfo as a JSON object and reads it back for Json.NET. Writing emits
 * hostDomain, resourceTypes, requestTemplates and references in that order. Reading loads the
 * whole object into a JObject and requires hostDomain to build the instance. It then fills each
 * collection only when its property is present. Request templates read back are added both to
 * RequestTemplates and to References.
 */
using System;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.ServiceDeskPlus.Model
{
    internal sealed class ServiceDeskInfoConverter : JsonConverter<ServiceDeskInfo>
    {
        public override void WriteJson(JsonWriter writer, ServiceDeskInfo value, JsonSerializer serializer)
        {
            Ensure.Any.IsNotNull(writer, nameof(writer));
            Ensure.Any.IsNotNull(value, nameof(value));
            Ensure.Any.IsNotNull(serializer, nameof(serializer));

            writer.WriteStartObject();
            writer.WritePropertyName("hostDomain");
            writer.WriteValue(value.HostDomain);
            writer.WritePropertyName("resourceTypes");
            // Collections are written through the supplied serializer, so its settings and
            // converters apply on output.
            serializer.Serialize(writer, value.ResourceTypes);
            writer.WritePropertyName("requestTemplates");
            serializer.Serialize(writer, value.RequestTemplates);
            writer.WritePropertyName("references");
            serializer.Serialize(writer, value.References);
            writer.WriteEndObject();
        }

        public override ServiceDeskInfo ReadJson(JsonReader reader, Type objectType, ServiceDeskInfo existingValue,
            bool hasExistingValue, JsonSerializer serializer)
        {
            Ensure.Any.IsNotNull(reader, nameof(reader));
            Ensure.Any.IsNotNull(serializer, nameof(serializer));

            var jobject = JObject.Load(reader);
            // A missing or JSON-null hostDomain stops reading with a ServiceDeskPlusException,
            // since the instance cannot be built without it.
            var hostDomain = jobject?["hostDomain"]?.Value<string>()
                             ?? throw DeserializeHostDomainException();
            var instance = new ServiceDeskInfo(hostDomain);

            // JToken.ToObject without a serializer argument uses a default serializer, so settings
            // and converters on the serializer passed in do not apply when these collections are
            // read.
            var resourceTypes = jobject["resourceTypes"]?.ToObject<System.Collections.Generic.IList<ResourceInfo>>();
            if (resourceTypes != null)
            {
                instance.ResourceTypes.AddRange(resourceTypes);
            }

            var requestTemplates =
                jobject["requestTemplates"]?.ToObject<System.Collections.Generic.IList<RequestTemplate>>();
            if (requestTemplates != null)
            {
                instance.RequestTemplates.AddRange(requestTemplates);
                // The templates are added to References before the entries from the references
                // property, so they come first in that collection.
                instance.References.AddRange(requestTemplates);
            }

            var references =
                jobject["references"]?.ToObject<System.Collections.Generic.IList<ResourceReferenceMap>>();
            if (references != null)
            {
                instance.References.AddRange(references);
            }

            return instance;
        }

        private static Exception DeserializeHostDomainException()
        {
            return new ServiceDeskPlusException("Failed to deserialize host domain from configuration file.");
        }

        private static Exception ResourceTypeNotFoundException(string name)
        {
            return new ServiceDeskPlusException($"The resource type {name} is not valid.");
        }
    }
}
