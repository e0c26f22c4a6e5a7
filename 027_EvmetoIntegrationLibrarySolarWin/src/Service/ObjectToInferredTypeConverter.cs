/*
 * Maps JSON values read into object slots to plain CLR types: booleans to bool, numbers to long or
 * double, strings to string, and anything else to a detached JsonElement. Writing hands off to the
 * serializer using the value's runtime type.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    public class ObjectToInferredTypeConverter : JsonConverter<object>
    {
        public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.True:
                    return true;
                case JsonTokenType.False:
                    return false;
                case JsonTokenType.Number:
                    // Integers that fit in a long stay exact, e.g. 42 becomes long 42, while 4.5
                    // fails TryGetInt64 and becomes double 4.5.
                    if (reader.TryGetInt64(out var integer))
                    {
                        return integer;
                    }

                    return reader.GetDouble();
                case JsonTokenType.String:
                    return reader.GetString();
                default:
                    // Use JsonElement as fallback.
                    JsonDocument document = JsonDocument.ParseValue(ref reader);
                    // Clone makes the element independent of the JsonDocument, which is not kept.
                    return document.RootElement.Clone();
            }
        }
        public override void Write(Utf8JsonWriter writer, object objectToWrite, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, objectToWrite, objectToWrite.GetType(), options);
        }
    }
}
