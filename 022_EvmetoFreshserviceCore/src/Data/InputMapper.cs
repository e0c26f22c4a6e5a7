/*
 * Converts caller-supplied values, keyed by field name or label, into a request body. Each key is
 * resolved to a FieldInfo, and the value is normalized: dates become UTC round-trip strings, a
 * lone string for an array field becomes a one-element array, and choice names become their
 * values. Custom fields are gathered into a nested custom_fields dictionary. An unknown key
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Freshservice.Core.Data
{
    public class InputMapper
    {
        /// <summary>
        /// Two keys that resolve to the same field name, such as a name and its label, make
        /// Dictionary.Add throw ArgumentException. An empty displayData yields an empty dictionary
        /// with no custom_fields key.
        /// </summary>
        public static Dictionary<string, object> ToFreshserviceInputs(IDictionary<string, object> displayData,
            IList<FieldInfo> fields)
        {
            var inputs = new Dictionary<string, object>();
            var customFields = new Dictionary<string, object>();

            foreach (var data in displayData)
            {
                var field = GetField(data.Key, fields);
                var value = GetInputValue(field, data.Value);

                if (field.IsCustom)
                    customFields.Add(field.Name, value);
                else
                    inputs.Add(field.Name, value);
            }

            // The custom_fields key is added only when at least one custom field was seen.
            if (customFields.Any())
                inputs.Add("custom_fields", customFields);

            return inputs;
        }

        private static FieldInfo GetField(string name, IEnumerable<FieldInfo> fields)
        {
            // Matches either the API name or the display label, and the first match in list order
            // wins.
            var field = fields.FirstOrDefault(f => f.Name == name || f.Label == name);
            if (field == null)
                throw new ApplicationException("Invalid input: " + name);

            return field;
        }

        /// <summary>
        /// Checks run in a fixed order. Date fields return early. A string for a string[] field is
        /// wrapped and returned. Any other value falls through to choice mapping when the field has
        /// choices, and otherwise passes through unchanged.
        /// </summary>
        public static object GetInputValue(FieldInfo field, object value)
        {
            if (field.Type == typeof(DateTime))
                return GetDateTimeValue(value);

            if (field.Type == typeof(string[]))
            {
                var strVal = value as string;
                if (strVal != null)
                    return new[] { strVal };
            }

            if (field.Choices != null)
                return GetChoiceValue(field, value);

            return value;
        }

        /// <summary>
        /// Every handled branch yields an ISO 8601 round-trip string in UTC. For example, 10:00 at
        /// offset +02:00 becomes 08:00 with a trailing Z.
        /// </summary>
        private static object GetDateTimeValue(object value)
        {
            if (value is string s)
            {
                // DateTime.Parse uses the current culture. A string without an offset is read as
                // local time, so ToUniversalTime shifts it by the machine's offset. An unparsable
                // string throws FormatException.
                var utcDate = DateTime.Parse(s);
                utcDate = utcDate.ToUniversalTime();

                return utcDate.ToString("O");
            }

            if (value is DateTime time)
            {
                // An Unspecified kind is taken as already UTC, so ToUniversalTime leaves the clock
                // time unchanged instead of treating it as local.
                if (time.Kind == DateTimeKind.Unspecified)
                    time = DateTime.SpecifyKind(time, DateTimeKind.Utc);

                var utcDate = time.ToUniversalTime();

                return utcDate.ToString("O");
            }

            if (value is DateTimeOffset offset)
            {
                // The DateTime taken from a DateTimeOffset has Unspecified kind, so it is marked
                // Utc here to make the O format end in Z.
                var utcDate = offset.ToUniversalTime().DateTime;
                utcDate = DateTime.SpecifyKind(utcDate, DateTimeKind.Utc);
                return utcDate.ToString("O");
            }

            // Any other type, including null, is returned untouched.
            return value;
        }

        private static object GetChoiceValue(FieldInfo field, object value)
        {
            // Returns the Value of the first choice whose Name or Value equals the input, or the
            // input itself when none matches. For example, Phone on the source field becomes 3.
            // Equals is type-strict, so a boxed long 3 does not match an int 3.
            return field?.Choices?.FirstOrDefault(choice => choice.Name.Equals(value) || choice.Value.Equals(value))
                       ?.Value
                   ?? value;
        }
    }
}
