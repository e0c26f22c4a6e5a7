using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// String enum converter that returns a default instead of throwing on unknown values.
    /// </summary>
    public class SafeStringEnumConverter : StringEnumConverter
    {
        private readonly object _defaultValue;

        public SafeStringEnumConverter()
        {
        }

        public SafeStringEnumConverter(object defaultValue)
        {
            _defaultValue = defaultValue;
        }

        /// <summary>
        /// Reads the JSON representation of the object.
        /// </summary>
        /// <param name="reader">The <see cref="T:Newtonsoft.Json.JsonReader" /> to read from.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <returns>The object value.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            try
            {
                // An unknown or invalid value falls back to the default.
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                // With no default, "{null}" formats to an empty string and Enum.Parse throws. The
                // default must be a member name or number of the target enum.
                return Enum.Parse(objectType, $"{_defaultValue}");
            }
        }

        /// <summary>
        /// Determines whether this instance can convert the specified object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns><c>true</c> if this instance can convert the specified object type; otherwise, <c>false</c>.</returns>
        public override bool CanConvert(Type objectType)
        {
            // Restricts conversion to enums only; nullable enums do not match.
            return base.CanConvert(objectType) && objectType.GetTypeInfo().IsEnum;
        }
    }
}
