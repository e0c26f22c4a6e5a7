/*
 * Wraps a string-to-string dictionary of record fields and reads values out of it, either as raw
 * strings or converted to a requested type. Every typed reader goes through GetValue(name, Type).
 * That method fetches the raw string and returns a per-type default for empty text. Otherwise it
 * tries bool, the integer and floating types, DateTime and TimeSpan in turn, and falls back to the
 * raw string when nothing matches. GetValue<T> casts that result, so an unparsed string surfaces
 * as an InvalidCastException, which GetDateTimeValue turns into a date-format error. Date parsing
 * depends on the patterns supplied by the injected IDateTimeFormatProvider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    /// <summary>
    ///     A Service Now data transfer object
    /// </summary>
    public class DataTransferObject : IDataTransferObject
    {
        /// <summary>
        /// May be null; every reader treats a null source as an empty record rather than failing.
        /// </summary>
        private readonly IDictionary<string, string> _source;
        /// <summary>
        /// Supplies the exact DateTimeFormat and DateFormat patterns used when parsing dates, and
        /// the format quoted in the date error.
        /// </summary>
        private readonly IDateTimeFormatProvider _formatProvider;

        /// <summary>
        ///     Create instance of DataTransferObject
        /// </summary>
        /// <param name="source">Source data</param>
        public DataTransferObject(IDictionary<string, string> source)
            : this(source, new SystemFormatProvider())
        {
        }

        /// <summary>
        ///     Create instance of DataTransferObject
        /// </summary>
        /// <param name="source">Source data</param>
        /// <param name="formatProvider">Datetime format provider</param>
        public DataTransferObject(IDictionary<string, string> source, IDateTimeFormatProvider formatProvider)
        {
            _source = source;
            _formatProvider = formatProvider;
        }

        /// <inheritdoc />
        public IEnumerable<string> Elements
        {
            // Returns an empty array for a null source so callers can always enumerate.
            get { return _source == null ? new string[0] : _source.Keys; }
        }

        /// <inheritdoc />
        public string GetValue(string name)
        {
            if (_source == null)
            {
                return null;
            }

            // A missing key yields null rather than a KeyNotFoundException, so absent fields and
            // null values look the same to callers.
            if (!_source.ContainsKey(name))
            {
                return null;
            }

            return _source[name];
        }

        /// <inheritdoc />
        public DateTime GetDateTimeValue(string name)
        {
            try
            {
                // If the raw text matches neither date pattern, the Type-based reader hands back
                // the string itself and the cast in GetValue<T> fails with InvalidCastException,
                // which is caught below.
                return this.GetValue<DateTime>(name);
            }
            catch (InvalidCastException ex)
            {
                var value = string.Empty;

                // Re-reading the raw value is guarded so a failure here cannot replace the
                // original cast error; the message then carries an empty value.
                try
                {
                    value = GetValue(name);
                }
                catch (Exception)
                {
                }

                throw ExceptionFactory.VerifyUserDateTimeFormat(name, value, _formatProvider.DateTimeFormat, ex);
            }
        }

        /// <inheritdoc />
        public T GetValue<T>(string name)
        {
            // A null default, as for DateTime or TimeSpan, reads as the type's default value.
            var value = GetValue(name, typeof(T));
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Returns zero or false for primitive types and decimal; for every other type, including
        /// DateTime and TimeSpan, it returns null.
        /// </summary>
        public static object GetDefault(Type sourceType)
        {
            if (sourceType.IsPrimitive || sourceType == typeof(decimal))
            {
                return Activator.CreateInstance(sourceType);
            }

            return null;
        }

        public object GetValue(string name, Type conversionType)
        {
            // Without a target type there is nothing to convert to, so null is returned.
            if (conversionType == null)
            {
                return null;
            }

            var value = GetValue(name);

            // Strings are handled before the emptiness check so a missing string field reads as
            // empty text, never null.
            if (conversionType == typeof(string))
            {
                return value ?? string.Empty;
            }

            // Empty or missing text for any other type becomes the type's default: 0 or false for
            // primitives and decimal, null otherwise.
            if (string.IsNullOrEmpty(value))
            {
                return GetDefault(conversionType);
            }

            TimeSpan timeSpanValue;

            try
            {
                // The flags "1" and "0" are matched first; anything else goes to
                // Convert.ToBoolean, which accepts "true" or "false" in any case and throws
                // FormatException for other text, reported through the catch below.
                if (conversionType == typeof(bool))
                {
                    if (value.Equals("1", StringComparison.Ordinal))
                    {
                        return true;
                    }

                    if (value.Equals("0", StringComparison.Ordinal))
                    {
                        return false;
                    }

                    return Convert.ToBoolean(value);
                }

                // Each numeric branch parses with NumberStyles.Any under the invariant culture, so
                // "1,234" reads as 1234 and surrounding spaces are allowed. When a TryParse fails,
                // control falls through the remaining checks and the raw string is returned at the
                // end.
                if (conversionType == typeof(byte) && byte.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var byteValue))
                {
                    return byteValue;
                }

                if (conversionType == typeof(ushort) && ushort.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var ushortValue))
                {
                    return ushortValue;
                }

                if (conversionType == typeof(uint) && uint.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var uintValue))
                {
                    return uintValue;
                }

                if (conversionType == typeof(ulong) && ulong.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var ulongValue))
                {
                    return ulongValue;
                }

                if (conversionType == typeof(sbyte) && sbyte.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var sbyteValue))
                {
                    return sbyteValue;
                }

                if (conversionType == typeof(short) && short.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var shortValue))
                {
                    return shortValue;
                }

                if (conversionType == typeof(int) && int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var intValue))
                {
                    return intValue;
                }

                if (conversionType == typeof(long) && long.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var longValue))
                {
                    return longValue;
                }

                if (conversionType == typeof(float) && float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var floatValue))
                {
                    return floatValue;
                }

                if (conversionType == typeof(double) && double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var doubleValue))
                {
                    return doubleValue;
                }

                if (conversionType == typeof(decimal) && decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var decimalValue))
                {
                    return decimalValue;
                }

                // The full date-time pattern is tried before the date-only pattern, and both
                // results are marked Unspecified so no time-zone shift is implied. Text matching
                // neither pattern falls through to the string return.
                if (conversionType == typeof(DateTime))
                {
                    if (TryParseExactDateTime(value, out var parsedValue))
                    {
                        return DateTime.SpecifyKind(parsedValue, DateTimeKind.Unspecified);
                    }
                    else if (TryParseExactDate(value, out parsedValue))
                    {
                        return DateTime.SpecifyKind(parsedValue, DateTimeKind.Unspecified);
                    }
                }

                if (conversionType == typeof(TimeSpan) && TryParseTimeSpan(value, out timeSpanValue))
                {
                    return timeSpanValue;
                }

                // Reached for types with no branch above and for text that failed to parse; the
                // caller receives the original string.
                return value;
            }
            catch (ArgumentException ae)
            {
                // Each caught exception is rewrapped as a ServiceNowClientException naming the
                // field, the value and the expected type.
                throw FieldValueException(name, value, conversionType, ae);
            }
            catch (FormatException fe)
            {
                throw FieldValueException(name, value, conversionType, fe);
            }
            catch (ArithmeticException aoe)
            {
                // OverflowException derives from ArithmeticException, so overflow is reported
                // through this branch.
                throw FieldValueException(name, value, conversionType, aoe);
            }
        }

        private static bool TryParseTimeSpan(string timeStr, out TimeSpan result)
        {
            // Usually a time span comes through as a DateTime because SN does some random conversion that results in the time being the epoch.
            // So, we check for multiple datetime formats and use the time.

            if (DateTime.TryParseExact(timeStr, "hh:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var parsedValue))
            {
                // A 12-hour clock value such as "02:30:00 PM" keeps only its time of day,
                // 14:30:00.
                result = parsedValue.TimeOfDay;
                return true;
            }
            else if (DateTime.TryParseExact(timeStr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out parsedValue))
            {
                // A full timestamp is measured from 1970-01-01, so "1970-01-02 01:00:00" becomes 1
                // day 1 hour.
                result = parsedValue - new DateTime(1970, 1, 1);
                return true;
            }

            // Or if direct parsing fails we see if we can convert.
            return TimeSpan.TryParse(timeStr, out result) || timeStr.TryParseTimeSpan(out result);
        }

        private bool TryParseExactDateTime(string strValue, out DateTime value)
        {
            // Exact match against the provider's pattern with the invariant culture; no other
            // layouts are accepted.
            return DateTime.TryParseExact(strValue, _formatProvider.DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        private bool TryParseExactDate(string strValue, out DateTime value)
        {
            return DateTime.TryParseExact(strValue, _formatProvider.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        private static Exception FieldValueException(string fieldName, string value, Type expectedType, Exception inner)
        {
            // The inner exception's message is folded into the text, but the exception itself is
            // not attached.
            return new ServiceNowClientException(string.Format("The value '{0}' for field '{1}' is not a valid {2}. {3}", value, fieldName, expectedType, inner.Message));
        }
    }
}
