/*
 * Maps ResourceInfo to a JSON object with the type name, the names of its key and display fields,
 * and its field list, and rebuilds it by looking up the type and then resolving those names
 * against the fields it has read.
 */
using System;
using System.Linq;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Json converter for ResourceInfo
    /// </summary>
    internal sealed class ResourceInfoConverter : JsonConverter<ResourceInfo>
    {
        public override void WriteJson(JsonWriter writer, ResourceInfo value, JsonSerializer serializer)
        {
            Ensure.That(writer).IsNotNull();
            Ensure.That(value).IsNotNull();
            Ensure.That(serializer).IsNotNull();

            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(value.ResourceType.TypeName);
            writer.WritePropertyName("primaryKey");
            // PrimaryKeyField must be set before writing, since its Name is read without a null
            // check; displayValue and parentKey are written only when set.
            writer.WriteValue(value.PrimaryKeyField.Name);

            if (value.DisplayValueField != null)
            {
                writer.WritePropertyName("displayValue");
                writer.WriteValue(value.DisplayValueField.Name);
            }

            if (value.ParentKeyField != null)
            {
                writer.WritePropertyName("parentKey");
                writer.WriteValue(value.ParentKeyField.Name);
            }

            writer.WritePropertyName("fields");
            serializer.Serialize(writer, value.Fields.ToList());
            writer.WriteEndObject();
        }

        public override ResourceInfo ReadJson(JsonReader reader, Type objectType, ResourceInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);

            // The property names "name" and "fields" match ignoring case, unlike primaryKey,
            // displayValue and parentKey, which are read through the exact-case indexer.
            var result = new ResourceInfo(ResourceTypes.Lookup((string)obj.Property("name", StringComparison.OrdinalIgnoreCase)?.Value));

            System.Collections.Generic.IList<ResourceFieldInfo> fields = obj.Property("fields", StringComparison.OrdinalIgnoreCase)?.Value?.ToObject<System.Collections.Generic.IList<ResourceFieldInfo>>();
            if (fields is null)
            {
                fields = Array.Empty<ResourceFieldInfo>();
            }
            // Fields must be added before the role names below are resolved, because each of those
            // lookups searches Fields.
            result.Fields.AddRange(fields);

            // A missing primaryKey means "id" and a missing displayValue means "name"; each is
            // resolved by field Name and then by display name ignoring case, and a name that
            // matches nothing leaves the property null. For example, fields "id" and "subject"
            // with no displayValue give an id primary key and no display field.
            string primaryKeyName = obj["primaryKey"]?.Value<string>() ?? "id";
            if (result.TryGetField(primaryKeyName, out ResourceFieldInfo field))
            {
                result.PrimaryKeyField = field;
            }

            string displayValueName = obj["displayValue"]?.Value<string>() ?? "name";
            if (result.TryGetField(displayValueName, out field))
            {
                result.DisplayValueField = field;
            }

            string parentKeyName = obj["parentKey"]?.Value<string>();
            if (parentKeyName.IsNotNullOrEmpty())
            {
                if (result.TryGetField(parentKeyName, out field))
                {
                    result.ParentKeyField = field;
                }
            }

            return result;
        }
    }
}
