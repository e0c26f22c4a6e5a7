/*
 * Supplies a custom formatter that renders values as text for ServiceNow record input, driven by
 * the field element named in each composite-format placeholder. Choice fields map a label to its
 * stored value, and bool fields become $true or $false. Date-times are written with
 * ToServiceNowString with no UTC conversion, and glide time and duration fields use the library's
 * input formatters. Null becomes $null, and anything no rule handles falls back to its ToString
 * text passed through ToSingleQuotedString.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Globalization;
using System.Linq;

namespace Evmeto.ServiceNow.Domain
{
    public class InputValueFormatter : IFormatProvider
    {
        private readonly ServiceNowFormatter _formatter;

        public InputValueFormatter(DiscoveryMapper mapper)
        {
            _formatter = new ServiceNowFormatter(mapper);
        }

        /// <summary>
        /// Hands out the shared ServiceNowFormatter for ICustomFormatter requests and null for any
        /// other type.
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
            /// Called once per placeholder: with "{0:priority}" the format argument is "priority",
            /// which names the field element whose description steers the output.
            /// </summary>
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                // This is the page where the concept of the empty, null set is discussed,
                // https://docs.servicenow.com/bundle/geneva-application-development/page/integrate/inbound_rest/concept/c_RESTAPI.html
                if (arg == null)
                {
                    return "$null";
                }

                // A lookup hit is not enough; if the field's rules can't format the value, the
                // generic text path below is taken.
                if (TryGetFieldInfo(format, out FieldInfo fieldInfo) &&
                    TryFormatWithFieldInfo(arg, fieldInfo, out string result))
                {
                    return result;
                }

                // Covers unknown fields and values no rule accepted, e.g. the integer 3 for an
                // unknown field goes out as ToSingleQuotedString of "3".
                return arg.ToString().ToSingleQuotedString();
            }

            /// <summary>
            /// Choice labels are compared with case-sensitive ordinal Equals; a hit writes the
            /// choice's Value, so the stored value is sent instead of the label.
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

                // Unmatched text is passed on as given unless the field is a DropDownMustSpecifiy
                // choice, in which case the ApplicationException ends the whole formatting call.
                if (!fieldInfo.Choice.Equals(ChoiceStyle.DropDownMustSpecifiy))
                {
                    return value.ToSingleQuotedString();
                }

                throw new ApplicationException($"The value '{value}' is not a valid selection for the {fieldInfo.Label} field");
            }

            /// <summary>
            /// A bool is used directly; otherwise the value's text goes through bool.TryParse, e.g.
            /// " false " gives $false, and unparsable text leaves result null.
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
                // The DateTime is written in whatever kind it carries, then passed through
                // ToSingleQuotedString.
                string Format(DateTime temp)
                {
                    return temp.ToServiceNowString().ToSingleQuotedString();
                }

                if (value is DateTime dateTime)
                {
                    result = Format(dateTime);
                    return true;
                }

                // Uses the current culture and default styles, so text without an offset is
                // written as given, while text with an offset is first converted to the machine's
                // local time.
                if (DateTime.TryParse(value.ToString(), out dateTime))
                {
                    result = Format(dateTime);
                    return true;
                }

                result = null;
                return false;
            }

            /// <summary>
            /// A TimeSpan or text accepted by TryParseTimeSpan is written with
            /// FormatGlideDurationForInput; anything else returns false with an empty result.
            /// </summary>
            private static bool TryFormatDuration(object value, out string result)
            {
                switch (value)
                {
                    case TimeSpan glideDuration:
                        result = glideDuration.FormatGlideDurationForInput();
                        return true;
                    case string stringValue when stringValue.TryParseTimeSpan(out TimeSpan parsedDuration):
                        result = parsedDuration.FormatGlideDurationForInput();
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
                        // Today's date plus the span, then TimeOfDay, keeps only the time within
                        // one day, e.g. 26:00:00 gives 02:00:00.
                        result = DateTime.Now.Date.Add(timeSpanValue).TimeOfDay.FormatGlideTime();
                        return true;
                    case DateTime dateTimeValue:
                        result = dateTimeValue.TimeOfDay.FormatGlideTime();
                        return true;
                    case DateTimeOffset offsetValue:
                        // The offset's own clock time is used with no UTC conversion, e.g. 10:00
                        // at +02:00 gives 10:00.
                        result = offsetValue.TimeOfDay.FormatGlideTime();
                        return true;
                    // Span parsing comes before the AM/PM pattern, so "09:30" is read by
                    // TimeSpan.TryParse and "09:30:00 PM" only by the exact pattern below, giving
                    // 21:30:00.
                    case string strValue when TimeSpan.TryParse(strValue, out TimeSpan timeSpan):
                        result = DateTime.Now.Date.Add(timeSpan).TimeOfDay.FormatGlideTime();
                        return true;
                    case string strValue when DateTime.TryParseExact(strValue, "hh:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime dateTime):
                        result = DateTime.Now.Date.Add(dateTime.TimeOfDay).TimeOfDay.FormatGlideTime();
                        return true;
                    default:
                        result = null;
                        return false;
                }
            }

            /// <summary>
            /// Order decides the result: choice fields go to label lookup and can throw, then bool
            /// and DateTime data types, and only then is the type name matched. Any other name
            /// returns false, so Format falls back to quoted text.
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
