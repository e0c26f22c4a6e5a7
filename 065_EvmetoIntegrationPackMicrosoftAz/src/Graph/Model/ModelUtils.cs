/*
 * Reflection and date helpers for the Graph model classes. JsonProperties collects the JSON names
 * declared by JsonProperty attributes on a type's public instance properties, so GetUser can
 * request every modelled field in $select. It skips OdataType, unattributed properties and empty
 * names. GetLocalDateTime converts only UTC values to local time; for example, a UTC 12:00 in a
 * UTC+2 zone becomes 14:00. Local, Unspecified and null values pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    public class ModelUtils
    {
        public static IList<string> JsonProperties(Type modelObjectType)
        {
            var list = new List<string>();
            var propertyInfos = modelObjectType
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => !p.Name.Equals("OdataType", StringComparison.Ordinal));

            foreach (var propertyInfo in propertyInfos)
            {
                if (Attribute.GetCustomAttribute(propertyInfo, typeof(JsonPropertyAttribute)) is JsonPropertyAttribute jsonPropertyAttribute)
                {
                    var propertyName = jsonPropertyAttribute.PropertyName;
                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        list.Add(propertyName);
                    }
                }
            }

            return list;
        }

        public static DateTime? GetLocalDateTime(DateTime? dateTime)
        {
            return dateTime?.Kind == DateTimeKind.Utc ? dateTime.Value.ToLocalTime() : dateTime;
        }
    }
}
