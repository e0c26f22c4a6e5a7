/*
 * Supplies a custom formatter so that string.Format renders values as literals for ServiceNow
 * filter queries. Each placeholder's format text is taken as a field element and looked up in the
 * DiscoveryMapper. That field's choices, data type or type name then pick the output: $true or
 * $false, UTC date-times, or glide time and duration text. Null becomes $null, and anything no
 * rule handles falls back to its ToString text passed through ToSingleQuotedString.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Globalization;
using System.Linq;

namespace Evmeto.ServiceNow.Domain
{
    public class FilterValueFormatter : IFormatProvider
    {
        private readonly ServiceNowFormatter _formatter;

        public FilterValueFormatter(DiscoveryMapper mapper)
        {
            _formatter = new ServiceNowFormatter(mapper);
        }

        /// <summary>
        /// Composite formatting asks the provider for an ICustomFormatter; any other requested type
        /// gets null.
        /// </summary>
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return _formatter;
            }

            return null;
        }

        private class ServiceNowFormatter : ICustomFormatter
        {
            private readonly DiscoveryMapper _mapper;

            public ServiceNowFormatter(DiscoveryMapper mapper)
            {
                _mapper = mapper;
            }

            /// <summary>
            /// The format argument is the text after the colon in a placeholder, e.g. "{0:state}"
            /// passes "state", and it is used as the field element to look up.
            /// </summary>
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                // This is the page where the concept of the empty, null set is discussed,
                // https://docs.servicenow.com/bundle/geneva-application-development/page/integrate/inbound_rest/concept/c_RESTAPI.html
                if (arg == null)
                {
                    return "$null";
                }

                // Both steps must succeed; a known field whose rules reject the value still falls
                // through to the plain text below.
                if (TryGetFieldInfo(format, out FieldInfo fieldInfo) &&
                    TryFormatWithFieldInfo(arg, fieldInfo, out string result))
                {
                    return result;
                }

                return arg.ToString().ToSingleQuotedString();
            }

            /// <summary>
            /// Looks for a choice whose label equals the value exactly (ordinal, case-sensitive)
            /// and writes that choice's Value in place of the label, so the filter uses the stored
            /// value rather than the display text.
            /// </summary>
            private static string FormatSelection(string value, FieldInfo fieldInfo)
            {
                FieldChoiceInfo temp = fieldInfo
                    .Choices
                    .FirstOrDefault(x => x.Label.Equals(value));

                if (temp != null)
                {
                    return temp.Value.ToSingleQuotedString();
                }

                // With no label match, only a DropDownMustSpecifiy field refuses the text; the
                // exception escapes through Format to whoever called string.Format.
                if (!fieldInfo.Choice.Equals(ChoiceStyle.DropDownMustSpecifiy))
                {
                    return value.ToSingleQuotedString();
                }

                throw new ApplicationException($"The value '{value}' is not a valid selection for the {fieldInfo.Label} field");
            }

            /// <summary>
            /// Accepts a real bool or any value whose text bool.TryParse reads, which ignores case,
            /// e.g. "TRUE" gives $true while "1" or "yes" returns false.
            /// </summary>
            private static bool TryFormatBool(object value, out string result)
            {
                string Format(bool temp)
                {
                    return temp ? "$true" : "$false";
                }

                if (value is bool boolValue)
                {
                    result = Format(boolValue);
                    return true;
                }

                if (bool.TryParse(value.ToString(), out boolValue))
                {
                    result = Format(boolValue);
                    return true;
                }

                result = null;
                return false;
            }

            private static bool TryFormatDateTime(object value, out string result)
            {
                string Format(DateTime temp)
                {
                    // ToUniversalTime treats a DateTime of Local or Unspecified kind as local
                    // time, so filter dates always go out in UTC.
                    return $"'{temp.ToUniversalTime().ToServiceNowString()}'";
                }

                if (value is DateTime dateTime)
                {
                    result = Format(dateTime);
                    return true;
                }

                // Text without an offset is assumed to be UTC and kept as UTC, so the
                // ToUniversalTime in Format leaves it unchanged; e.g. text ending 03:04:05 is
                // written as 03:04:05.
                if (DateTime.TryParse(
                    value.ToString(), 
                    CultureInfo.InvariantCulture, 
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                    out dateTime))
                {
                    result = Format(dateTime);
                    return true;
                }

                result = null;
                return false;
            }

            /// <summary>
            /// A TimeSpan and text the library's TryParseTimeSpan reads are both written with
            /// FormatGlideDurationForFilter; anything else returns false with an empty result.
            /// </summary>
            private static bool TryFormatDuration(object value, out string result)
            {
                switch (value)
                {
                    case TimeSpan glideDuration:
                        result = glideDuration.FormatGlideDurationForFilter();
                        return true;
                    case string stringValue when stringValue.TryParseTimeSpan(out TimeSpan parsedDuration):
                        result = parsedDuration.FormatGlideDurationForFilter();
                        return true;
                    default:
                        result = string.Empty;
                        return false;
                }
            }

            private static bool TryFormatTime(object value, out string result)
            {
                switch (value)
                {
                    case TimeSpan timeSpanValue:
                        // Adding the span to today's midnight and taking TimeOfDay wraps it into
                        // one day, e.g. 25:30:00 becomes 01:30:00 and minus one hour becomes
                        // 23:00:00.
                        result = DateTime.Now.Date.Add(timeSpanValue).TimeOfDay.FormatGlideTime();
                        return true;
                    case DateTime dateTimeValue:
                        result = dateTimeValue.TimeOfDay.FormatGlideTime();
                        return true;
                    case DateTimeOffset offsetValue:
                        // Converted to UTC before the clock time is taken, e.g. 10:00 at +02:00
                        // gives 08:00, whereas a DateTime keeps its own clock time.
                        result = offsetValue.ToUniversalTime().TimeOfDay.FormatGlideTime();
                        return true;
                    // TimeSpan.TryParse is tried first, so 14:30 or 1.02:00:00 (wrapping to
                    // 02:00:00) is read as a span; only text it rejects reaches the 12-hour
                    // pattern.
                    case string strValue when TimeSpan.TryParse(strValue, out TimeSpan timeSpan):
                        result = DateTime.Now.Date.Add(timeSpan).TimeOfDay.FormatGlideTime();
                        return true;
                    // The exact 12-hour pattern needs an AM or PM marker, e.g. "02:15:00 PM" gives
                    // 14:15:00.
                    case string strValue when DateTime.TryParseExact(strValue, "hh:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime dateTime):
                        result = DateTime.Now.Date.Add(dateTime.TimeOfDay).TimeOfDay.FormatGlideTime();
                        return true;
                    default:
                        result = null;
                        return false;
                }
            }

            /// <summary>
            /// Choices are checked first, so a choice field always goes to label lookup whatever
            /// its data type. Bool and DateTime data types come next, then the glide_time,
            /// glide_duration and timer type names. A bool or DateTime field whose value doesn't
            /// parse still reaches the name switch; any name not listed returns false, so Format
            /// uses the fallback text.
            /// </summary>
            private static bool TryFormatWithFieldInfo(object value, FieldInfo fieldInfo, out string result)
            {
                if (fieldInfo.HasChoices)
                {
                    result = FormatSelection(value.ToString(), fieldInfo);
                    return true;
                }

                Type outputType = fieldInfo.FieldType.DataType;

                if (outputType == typeof(bool) &&
                    TryFormatBool(value, out result))
                {
                    return true;
                }

                if (outputType == typeof(DateTime) &&
                    TryFormatDateTime(value, out result))
                {
                    return true;
                }

                switch (fieldInfo.FieldType.Name)
                {
                    case "glide_time":
                        return TryFormatTime(value, out result);
                    case "glide_duration":
                    case "timer":
                        return TryFormatDuration(value, out result);
                    default:
                        result = null;
                        return false;
                }
            }

            private bool TryGetFieldInfo(string fieldName, out FieldInfo fieldInfo)
                => _mapper.TryGetFieldInfo(fieldName, out fieldInfo);
        }
    }
}
