/*
 * Converts ResourceFieldInfo to and from a compact JSON object. Writing always emits name,
 * displayName and a lowercased fieldType. It then adds each boolean flag only when it is true, and
 * adds referenceInfo, attributes and fieldValues only when they are present or non-empty. Reading
 * reverses this: absent flags stay false, a missing displayName falls back to the name, and nested
 * attributes pass through this converter again.
 */
using System;
using System.Linq;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.ServiceDeskPlus.Model;

internal sealed class ResourceFieldInfoConverter : JsonConverter<ResourceFieldInfo>
{
    public override void WriteJson(JsonWriter writer, ResourceFieldInfo value, JsonSerializer serializer)
    {
        Ensure.Any.IsNotNull(writer);
        Ensure.Any.IsNotNull(value);
        Ensure.Any.IsNotNull(serializer);

        writer.WriteStartObject();

        writer.WritePropertyName("name");
        writer.WriteValue(value.Name);

        writer.WritePropertyName("displayName");
        writer.WriteValue(value.DisplayName);

        writer.WritePropertyName("fieldType");
        // The enum name is lowercased, so DateTime becomes "datetime"; ReadJson parses it back
        // ignoring case.
        writer.WriteValue(value.FieldType.ToString().ToLowerInvariant());

        if (value.IsImmediate)
        {
            writer.WritePropertyName("isImmediate");
            writer.WriteValue(true);
        }

        if (value.IsInputOnly)
        {
            writer.WritePropertyName("isInputOnly");
            writer.WriteValue(true);
        }

        if (value.IsMandatory)
        {
            writer.WritePropertyName("isMandatory");
            writer.WriteValue(true);
        }

        if (value.IsReadonly)
        {
            writer.WritePropertyName("isReadonly");
            writer.WriteValue(true);
        }

        // Only a true value is written, and ReadJson relies on this: an absent isSearchable reads
        // back as false.
        if (value.IsSearchable)
        {
            writer.WritePropertyName("isSearchable");
            writer.WriteValue(true);
        }

        if (value.ReferenceInfo != null)
        {
            writer.WritePropertyName("referenceInfo");
            serializer.Serialize(writer, value.ReferenceInfo);
        }

        if (value.Attributes.Any())
        {
            writer.WritePropertyName("attributes");
            serializer.Serialize(writer, value.Attributes);
        }

        if (value.FieldValues.Any())
        {
            writer.WritePropertyName("fieldValues");
            serializer.Serialize(writer, value.FieldValues);
        }

        writer.WriteEndObject();
    }

    public override ResourceFieldInfo ReadJson(JsonReader reader, Type objectType, ResourceFieldInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jObj = JObject.Load(reader);
        // A missing name fails the whole read; a name present as JSON null reaches the
        // constructor's non-empty check instead.
        var name = (string)(jObj["name"] ?? throw new JsonSerializationException("Field name is not defined"));
        var displayName = (string)jObj["displayName"] ?? name;
        // A missing or unrecognised fieldType falls back to String, so a value such as "text"
        // yields a String field instead of an error.
        if (!Enum.TryParse((string)jObj["fieldType"], ignoreCase: true, out ResourceFieldType type))
        {
            type = ResourceFieldType.String;
        }


        ResourceFieldInfo result = new ResourceFieldInfo(name, displayName, type);

        {
            var val = jObj["isImmediate"];
            if (val != null)
            {
                result.IsImmediate = (bool)val;
            }
        }

        {
            var val = jObj["isInputOnly"];
            if (val != null)
            {
                result.IsInputOnly = (bool)val;
            }
        }

        {
            var val = jObj["isMandatory"];
            if (val != null)
            {
                result.IsMandatory = (bool)val;
            }
        }

        {
            var val = jObj["isReadonly"];
            if (val != null)
            {
                result.IsReadonly = (bool)val;
            }
        }

        {
            var val = jObj["isSearchable"];
            // Unlike the other flags, this one is set even when absent, overriding the true
            // default from the constructor; this matches WriteJson, which omits the flag only when
            // it is false.
            result.IsSearchable = val != null && (bool)val;
        }

        {
            var val = jObj["referenceInfo"];
            result.ReferenceInfo = val?.ToObject<ReferenceInfo>();
        }

        {
            var val = jObj["attributes"];
            if (val != null)
            {
                // Each element is read through ResourceFieldInfoConverter via the type's
                // JsonConverter attribute, so nested attributes follow the same rules.
                var attributes = val.ToObject<System.Collections.Generic.IList<ResourceFieldInfo>>();
                result.Attributes.AddRange(attributes!);
            }
        }

        {
            var val = jObj["fieldValues"];
            if (val != null)
            {
                var values = val.ToObject<System.Collections.Generic.IList<string>>();
                result.FieldValues.AddRange(values!);
            }
        }

        return result;
    }
}
