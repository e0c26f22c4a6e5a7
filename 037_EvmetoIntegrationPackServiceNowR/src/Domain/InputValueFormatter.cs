/*
 * Turns a user-entered string into the string sent to ServiceNow for one field, choosing the
 * conversion from the field's shape. Choice labels map to their stored values and booleans are
 * lower-cased. Date-times are reparsed into ServiceNow's format, and times become a 1970-01-01
 * date-time. Durations are converted only when they parse. Values of any other type, and durations
 * that fail to parse, are returned unchanged.
 */
using System;
using System.Globalization;
using System.Linq;

using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class InputValueFormatter
    {
        private readonly IDateTimeFormatProvider _formatProvider;

        public InputValueFormatter(IDateTimeFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public string FormatValue(FieldInfo field, string strValue)
        {
            // Null and empty input both become an empty string before the field is inspected.
            if (string.IsNullOrEmpty(strValue))
            {
                return string.Empty;
            }

            try
            {
                // Choices are checked first, so a choice field is mapped by label even if its data
                // type is bool or a date.
                if (field.HasChoices)
                {
                    return GetValueFromSelectedChoice(field, strValue);
                }

                if (field.FieldType.DataType == typeof (bool))
                {
                    // For example, "True" becomes "true".
                    return strValue.ToLower();
                }

                if (field.FieldType.DataType == typeof (DateTime))
                {
                    return FormatDateTimeValue(strValue);
                }

                if (field.FieldType.DataType == typeof (GlideTime))
                {
                    return ParseGlideTime(strValue);
                }

                if (field.FieldType.DataType == typeof (GlideDuration) && GlideDuration.TryParse(strValue, out GlideDuration duration))
                {
                    return duration.ToServiceNowFormat();
                }
            }
            catch (Exception ex)
            {
                // Any failure in the branches above, including an invalid drop-down choice, is
                // rethrown as a FormatException. It names the field label and keeps the original
                // exception as its inner exception.
                throw new FormatException($"Failed to format value for field '{field.Label}'. {ex.Message}",ex);
            }

            return strValue;
        }


        /// <summary>
        /// Glide time can either be a TimeSpan declared in .Net style (110:00:00) or a Time string (10:00:00)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ParseGlideTime(string value)
        {
            // convert to glide time format
            string Format(TimeSpan timeSpan)
            {
                var time = timeSpan.ToString(@"hh\:mm\:ss");
                return "1970-01-01 " + time;
            }

            // For example, "10:00:00" parses as a TimeSpan and yields "1970-01-01 10:00:00". The
            // hh format keeps only the hours component, so a day part is dropped: "1.02:30:00"
            // gives "1970-01-01 02:30:00".
            if (TimeSpan.TryParse(value, out var span))
            {
                return Format(span);
            }
            else
            {
                // Strings that are not a TimeSpan are tried as a full date-time or as a 12-hour
                // clock time; "02:15:00 PM" gives "1970-01-01 14:15:00". Anything else is returned
                // as typed.
                var formats = new[] { "yyyy-MM-ddTHH:mm:ss", "hh:mm:ss tt" };
                if (DateTime.TryParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal,
                                           out var date))
                {
                    return Format(date.TimeOfDay);
                }
            }

            return value;
        }

        private static string GetValueFromSelectedChoice(FieldInfo field, string value)
        {
            // The label match uses string.Equals, so it is case-sensitive: "high" does not match a
            // choice labelled "High".
            var sysId = field.Choices.FirstOrDefault(x => x.Label.Equals(value));

            if (sysId == null)
            {
                // An unknown label is rejected only for drop-down choices; other choice styles
                // send the typed text as it is.
                if (field.Choice.Equals(ChoiceStyle.DropDown))
                    throw new ApplicationException($"The value '{value}' is not a valid selection for the {field.Label} field");

                return value;
            }

            // The record receives the matched choice's Value, not its label.
            return sysId.Value;
        }

        private static string FormatDateTimeValue(string value)
        {
            return value.ParseMicrosoftDateTime().ToServiceNowString();
        }
    }
}
