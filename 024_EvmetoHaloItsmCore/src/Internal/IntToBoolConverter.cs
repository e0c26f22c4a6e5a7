/*
 * JSON converter that reads bool fields sent either as integers or as true/false literals and
 * always writes them back as 1 or 0.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Internal
{
    public class IntToBoolConverter : JsonConverter<bool>
    {
        public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.Number:
                    // Any nonzero integer counts as true, so 2 or -1 read as true; GetInt32 throws
                    // for fractional or out-of-range numbers.
                    return reader.GetInt32() != 0;

                case JsonTokenType.True:
                    return true;

                case JsonTokenType.False:
                    return false;

                default:
                    throw new JsonException($"Cannot convert {reader.TokenType} to bool.");
            }
        }

        public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value ? 1 : 0);
        }
    }
}
