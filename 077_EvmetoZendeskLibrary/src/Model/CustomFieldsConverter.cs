/*
 * Reads a JSON array into a List of CustomField, then replaces each field value that arrived as a
 * JSON array with a plain object array; scalar values are left unchanged, and the converter only
 * reads, never writes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.Zendesk.Library.Model
{
    public class CustomFieldsConverter : JsonConverter
    {
        /// <summary>
        /// Returning false makes Json.NET skip this converter when serializing, so WriteJson is not
        /// reached through the serializer.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Zendesk will return a list of values, rather than an array
            // Convert to an ICollection so that it works with RestSharp's CollectionFormatter
            var result = serializer.Deserialize<List<CustomField>>(reader);

            foreach(var customField in result)
            {
                var jArray = customField.Value as JArray;
                if (jArray != null)
                {
                    customField.Value = jArray.ToObject<object[]>();
                }
            }

            return result;
        }

        /// <summary>
        /// Matches only the exact List&lt;CustomField&gt; type, not other CustomField collections.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<CustomField>);
        }
    }
}
