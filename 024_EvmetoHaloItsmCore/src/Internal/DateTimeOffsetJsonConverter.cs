/*
 * JSON converter for nullable DateTimeOffset that maps a null token or either placeholder
 * timestamp to null, and writes UTC strings to whole seconds.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Globalization;

namespace Evmeto.HaloItsm.Core.Internal
{
    public sealed class DateTimeOffsetJsonConverter : JsonConverter<DateTimeOffset?>
    {
        public override DateTimeOffset? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var dateTimeString = reader.GetString();

            if (dateTimeString == null || dateTimeString == "1900-01-01T00:00:00" || dateTimeString == "0001-01-01T00:00:00")
            {
                return null;
            }

            // AssumeUniversal treats a string without an offset as UTC; a string that does not
            // parse throws FormatException.
            return DateTimeOffset.Parse(dateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
        }

        public override void Write(Utf8JsonWriter writer, DateTimeOffset? value, JsonSerializerOptions options)
        {
            // Null is written as an empty string, not as a JSON null.
            writer.WriteStringValue(value?.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) ?? string.Empty);
        }
    }
}
