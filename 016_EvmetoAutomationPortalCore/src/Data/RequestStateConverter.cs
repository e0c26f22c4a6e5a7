using System;
using Newtonsoft.Json;
using Evmeto.AutomationPortal.Core.Internal;

namespace Evmeto.AutomationPortal.Core.Data
{
    public sealed class RequestStateConverter : JsonConverter<RequestState>
    {
        /// <summary>
        /// A null token or any other token type falls through to the JsonException.
        /// </summary>
        public override RequestState ReadJson(JsonReader reader, Type objectType, RequestState existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The service can return this in both int and string format. Strings can either be used as values
            // or as enum descriptions
            if (reader.TokenType == JsonToken.Integer)
            {
                if (reader.Value is int intValue)
                {
                    // The cast does no range check, so a number with no matching member still
                    // becomes a RequestState value.
                    return (RequestState)intValue;
                }
                // JsonTextReader normally reports integers as long, so this branch handles most
                // numeric input; the int check covers readers that supply int.
                if (reader.Value is long longValue)
                {
                    return (RequestState)longValue;
                }
            }
            else if (reader.TokenType == JsonToken.String)
            {
                // Try converting the string
                if (reader.Value is string stringValue)
                {
                    return EnumHelper.GetValueFromDescription<RequestState>(stringValue);
                }
            }
            
            // A fail
            throw new JsonException("Failed to parse request state");
        }

        /// <summary>
        /// Always writes the description text, so round-tripping relies on GetValueFromDescription
        /// accepting it.
        /// </summary>
        public override void WriteJson(JsonWriter writer, RequestState value, JsonSerializer serializer)
            => writer.WriteValue(value.GetEnumDescription());
    }
}
