/*
 * Converts raw Helix form values, which may include Json.NET arrays and objects, into HelixEntry
 * objects keyed by field label or name. OutputMapper selects the form's fields whose names appear
 * in the values dictionary and hands each one to an OutputVisitor, which picks a conversion by
 * field type. Most conversions return null for unparseable or unexpected values instead of
 * throwing, so a bad value usually leaves its field null rather than stopping the entry from being
 * built. Time values come back in local time, and currency and attachment objects are reduced to
 * strings.
 */
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public sealed class OutputMapper
    {
        /// <summary>
        /// Returns a converted value for each field type. The methods that read data look up
        /// field.Name in the shared values dictionary and return null when the key is absent.
        /// </summary>
        private class OutputVisitor : IFieldVisitor<object>
        {
            /// <summary>
            /// When Json.NET deserializes diary, currency and attachment objects, dates are parsed
            /// as DateTimeOffset and converted to local time.
            /// </summary>
            private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
                                                                                {
                                                                                    DateTimeZoneHandling = DateTimeZoneHandling.Local,
                                                                                    DateParseHandling = DateParseHandling.DateTimeOffset,
                                                                                };

            public OutputVisitor(IDictionary<string, object> values)
            {
                Values = values;
            }

            private IDictionary<string, object> Values { get; }

            public object Visit(IntegerField field)
            {
                return GetValue<int>(field.Name);
            }

            public object Visit(RealField field)
            {
                return GetValue<double>(field.Name);
            }

            public object Visit(CharacterField field)
            {
                return GetValue<string>(field.Name);
            }

            public object Visit(DiaryField field)
            {
                if (!TryGetValue(field.Name, out object formValue))
                {
                    return null;
                }

                // Only a JArray is treated as diary content; any other value type yields null.
                var jArr = formValue as JArray;
                if (jArr == null)
                {
                    return null;
                }

                // Each diary entry becomes one CSV row of text, user and local timestamp, kept in
                // the order returned by the array. The rows are joined with the platform newline
                // into a single string.
                var values = jArr.ToObject<List<DiaryEntry>>(JsonSerializer.CreateDefault(SerializerSettings));
                var sortedEntries = values.Select(x => new []
                                                       {
                                                           x.Text,
                                                           x.User,
                                                           x.TimeStamp.LocalDateTime.ToOrchestratorDateTimeString(),
                                                       }.ToCsv());

                return string.Join(Environment.NewLine, sortedEntries);
            }

            public object Visit(EnumField field)
            {
                return GetValue<string>(field.Name);
            }

            public object Visit(TimeField field)
            {
                if (!TryGetValue(field.Name, out object formValue))
                {
                    return null;
                }

                try
                {
                    // Accepts a DateTime, a DateTimeOffset, or a string in round-trip, RFC 1123 or
                    // universal sortable form. Results are local time with milliseconds removed.
                    // Any other value, or a conversion that throws a SystemException, yields null.
                    switch (formValue)
                    {
                        case DateTime dateTimeValue:
                            return dateTimeValue.TrimMilliseconds().ToLocalTime();
                        case DateTimeOffset dateTimeOffsetValue:
                            return dateTimeOffsetValue.TrimMilliseconds().LocalDateTime;
                        case string dateTimeString when TryParseDateTime(dateTimeString, out DateTimeOffset? parsedDateTime):
                            return parsedDateTime?.LocalDateTime.TrimMilliseconds();
                    }
                }
                catch (SystemException)
                {
                }

                return null;
            }

            public object Visit(BitmaskField field)
            {
                return GetValue<uint>(field.Name);
            }

            public object Visit(BytesField field)
            {
                return null;
            }

            public object Visit(DecimalField field)
            {
                return GetValue<decimal>(field.Name);
            }

            public object Visit(CurrencyField field)
            {
                if (!TryGetValue(field.Name, out object formValue))
                {
                    return null;
                }

                // The currency value must be a JSON object. It is deserialized to Money and
                // returned in string form, and any failure yields null.
                var valueAsJObject = formValue as JObject;
                if (valueAsJObject == null)
                {
                    return null;
                }

                try
                {
                    var deserialized = valueAsJObject.ToObject<Money>(JsonSerializer.CreateDefault(SerializerSettings));
                    return deserialized.ToString();
                }
                catch (Exception)
                {
                    return null;
                }
            }

            public object Visit(DateField field)
            {
                if (!TryGetValue(field.Name, out object formValue))
                {
                    return null;
                }

                // The string is returned unchanged only if it parses exactly as yyyy-MM-dd. Other
                // strings and non-string values yield null.
                var valueAsDateString = formValue as string;

                return valueAsDateString != null &&
                       DateTime.TryParseExact(valueAsDateString,
                                              "yyyy-MM-dd",
                                              CultureInfo.InvariantCulture,
                                              DateTimeStyles.None,
                                              out _) 
                           ? valueAsDateString 
                           : null;
            }

            public object Visit(TimeOfDayField field)
            {
                if (!TryGetValue(field.Name, out object obj))
                {
                    return null;
                }

                try
                {
                    // A key that is present with a null value gives an empty string rather than
                    // null. Strings are parsed with invariant culture, and other convertible
                    // values are read as whole seconds, so 3661 becomes 01:01:01. Parse and
                    // conversion errors yield null.
                    switch (obj)
                    {
                        case null:
                            return string.Empty;
                        case TimeSpan timeSpanValue:
                            return timeSpanValue;
                        case string stringValue:
                            return TimeSpan.Parse(stringValue, CultureInfo.InvariantCulture);
                        case IConvertible convertible:
                            return TimeSpan.FromSeconds(Convert.ToInt64(convertible));
                        default:
                            return null;
                    }
                }
                catch (SystemException)
                {
                    return null;
                }
            }

            public object Visit(AttachmentField field)
            {
                if (!TryGetValue(field.Name, out object formValue))
                {
                    return null;
                }

                var valueAsJObject = formValue as JObject;
                if (valueAsJObject == null)
                {
                    return null;
                }

                try
                {
                    // Only the attachment's file name is returned, not its content.
                    var deserialized = valueAsJObject.ToObject<AttachmentData>(JsonSerializer.CreateDefault(SerializerSettings));
                    return deserialized?.FileName;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            private static object ChangeType<T>(object inputObject)
            {
                // A value already of type T is returned as is. Others go through
                // Convert.ChangeType with invariant culture, so a long 5 becomes int 5 and the
                // string "12.5" becomes the double 12.5. A value such as "abc", or a number that
                // overflows, throws a SystemException and yields null.
                if (inputObject is T genericValue)
                {
                    return genericValue;
                }

                try
                {
                    var targetType = typeof(T);
                    return Convert.ChangeType(inputObject, targetType, CultureInfo.InvariantCulture);
                }
                catch (SystemException)
                {
                    return null;
                }
            }

            private object GetValue<T>(string fieldName)
            {
                if (!TryGetValue(fieldName, out object formValue))
                {
                    return null;
                }

                return ChangeType<T>(formValue);
            }

            private bool TryGetValue(string fieldName, out object result)
            {
                return Values.TryGetValue(fieldName, out result);
            }

            private static bool TryParseDateTime(string value, out DateTimeOffset? result)
            {
                // Formats are tried in order: round-trip "o", RFC 1123 "r", then universal
                // sortable "u", and the first match wins. A "u" match is adjusted to UTC and then
                // converted to local time.
                if (DateTimeOffset.TryParseExact(value,
                                                 "o",
                                                 CultureInfo.InvariantCulture,
                                                 DateTimeStyles.RoundtripKind,
                                                 out DateTimeOffset roundTrippedValue))
                {
                    result = roundTrippedValue;
                    return true;
                }

                if (DateTimeOffset.TryParseExact(value,
                                                 "r",
                                                 CultureInfo.InvariantCulture,
                                                 DateTimeStyles.RoundtripKind,
                                                 out roundTrippedValue))
                {
                    result = roundTrippedValue;
                    return true;
                }

                if (DateTimeOffset.TryParseExact(value,
                                                 "u",
                                                 CultureInfo.InvariantCulture,
                                                 DateTimeStyles.AdjustToUniversal,
                                                 out roundTrippedValue))
                {
                    result = roundTrippedValue.ToLocalTime();
                    return true;
                }

                result = null;
                return false;
            }
        }

        private readonly IHelixFormResource _form;
        private readonly JsonSerializerSettings _serializerSettings;

        public OutputMapper(IHelixFormResource form)
        {
            _form = Ensure.Any.IsNotNull(form, nameof(form));
            _serializerSettings = new JsonSerializerSettings
                                  {
                                      DateTimeZoneHandling = DateTimeZoneHandling.Local,
                                      DateParseHandling = DateParseHandling.DateTimeOffset
                                  };
        }

        public bool UseFieldLabels { get; set; }

        public IList<HelixEntry> GetEntries(IEnumerable<IDictionary<string, object>> values)
        {
            Ensure.Any.IsNotNull(values, nameof(values));

            // Maps each dictionary with the single-entry overload and keeps the input order.
            return values.Select(GetEntries)
                         .ToList();
        }

        public HelixEntry GetEntries(IDictionary<string, object> values)
        {
            Ensure.Any.IsNotNull(values, nameof(values));

            var entry = new HelixEntry(_form);
            // A new visitor per dictionary ties the conversions to this entry's values.
            var outputVisitor = new OutputVisitor(values);

            // Only fields whose name is a key in values are mapped, so absent fields are left out
            // of the entry rather than set to null. Lookup uses field.Name, while the entry key
            // follows UseFieldLabels.
            var filteredFields = from f in _form.GetFields()
                                 where values.ContainsKey(f.Name)
                                 select f;

            foreach (var field in filteredFields)
            {
                var fieldKey = UseFieldLabels ? field.Label : field.Name;
                entry[fieldKey] = field.Accept(outputVisitor);
            }

            return entry;
        }
    }
}
