/*
 * Newtonsoft string-enum converter that, instead of failing on unknown or malformed enum text,
 * falls back to a default value supplied at construction.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public class SafeStringEnumConverter : StringEnumConverter
    {
        readonly object _defaultValue;

        public SafeStringEnumConverter()
        {
        }

        public SafeStringEnumConverter(
            object defaultValue)
        {
            _defaultValue = defaultValue;
        }

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                // The default is turned into text and parsed against objectType by name or number.
                return Enum.Parse(objectType, $"{_defaultValue}");
            }
        }

        public override bool CanConvert(Type objectType)
        {
            // Nullable enum types are excluded, since Nullable<T> is not itself an enum type.
            return base.CanConvert(objectType) && objectType.GetTypeInfo().IsEnum;
        }
    }
}
