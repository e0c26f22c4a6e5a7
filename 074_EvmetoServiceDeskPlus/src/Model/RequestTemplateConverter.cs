/*
 * Maps a request template to a JSON object with id, name, isDefault and two arrays of field names,
 * and back. Custom field names are written without their "udf_fields." prefix by CleanFieldName,
 * and on reading each name is passed through RemovePrefix with that same prefix text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Converts a Service Desk Plus request template from/to JSON
    /// </summary>
    internal sealed class RequestTemplateConverter : JsonConverter<RequestTemplate>
    {
        public override void WriteJson(JsonWriter writer, RequestTemplate value, JsonSerializer serializer)
        {
            Ensure.That(writer).IsNotNull();
            Ensure.That(value).IsNotNull();
            Ensure.That(serializer).IsNotNull();

            writer.WriteStartObject();
            writer.WritePropertyName("id");
            writer.WriteValue(value.Id);
            writer.WritePropertyName("name");
            writer.WriteValue(value.Name);
            writer.WritePropertyName("isDefault");
            writer.WriteValue(value.IsDefault);
            writer.WritePropertyName("mandatoryFields");
            // Select is deferred, so each name is cleaned as the serializer enumerates it while
            // writing the array.
            IEnumerable<string> cleanedFields = value.MandatoryFields.Select(CleanFieldName);
            serializer.Serialize(writer, cleanedFields);
            writer.WritePropertyName("optionalFields");
            cleanedFields = value.OptionalFields.Select(CleanFieldName);
            serializer.Serialize(writer, cleanedFields);
            writer.WriteEndObject();
        }

        public override RequestTemplate ReadJson(JsonReader reader, Type objectType, RequestTemplate existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            Ensure.That(reader).IsNotNull();

            JObject obj = JObject.Load(reader);
            // The id and name properties must be present; a missing one throws a
            // ServiceDeskPlusException naming it.
            string id = (obj["id"] ?? throw MandatoryPropertyException("id")).Value<string>();
            string name = (obj["name"] ?? throw MandatoryPropertyException("name")).Value<string>();
            // An absent isDefault means false, and absent field arrays become empty sequences
            // rather than null.
            bool isDefault = obj["isDefault"]?.Value<bool>() ?? false;
            IEnumerable<string> mandatoryFields = obj["mandatoryFields"]?.Values<string>() ?? Array.Empty<string>();
            IEnumerable<string> optionalFields = obj["optionalFields"]?.Values<string>() ?? Array.Empty<string>();

            var result = new RequestTemplate(id, name)
            {
                IsDefault = isDefault
            };

            result.MandatoryFields.AddRange(mandatoryFields.Select(x => x.RemovePrefix("udf_fields.", StringComparison.Ordinal)));
            result.OptionalFields.AddRange(optionalFields.Select(x => x.RemovePrefix("udf_fields.", StringComparison.Ordinal)));
            return result;
        }

        private static string CleanFieldName(string fieldName)
        {
            // Custom fields carry a "udf_fields." prefix
            const string prefix = "udf_fields.";

            // Only a leading prefix is removed and it is matched case-sensitively; the prefix is
            // 11 characters, so "udf_fields.cost" becomes "cost" while "UDF_FIELDS.cost" and
            // "subject" are kept as they are.
            return fieldName.StartsWith(prefix, StringComparison.Ordinal) ? fieldName.Remove(0, prefix.Length) : fieldName;
        }

        private static Exception MandatoryPropertyException(string propertyName)
        {
            // Used by the throw expressions in ReadJson; the message names the missing property.
            return new ServiceDeskPlusException($"Failed to deserialize JSON for request template. Mandatory field {propertyName} was null or empty.");
        }
    }
}
