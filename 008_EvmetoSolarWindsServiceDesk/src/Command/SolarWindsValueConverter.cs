/*
 * Converts loosely typed input, such as PowerShell values or API strings, into requested .NET
 * types. Convert handles string, long and int arrays, DateTime and DateTimeOffset itself, and
 * hands every other type to the shared general ValueConverter held in the field. The private
 * helpers convert arrays element by element, while the date helpers accept a time of day, the
 * other date type, or SolarWinds custom-field date strings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    public class SolarWindsValueConverter
    {
        private readonly ValueConverter _valueConverter;

        public SolarWindsValueConverter()
        {
            _valueConverter = new ValueConverter();
        }

        public object Convert(object value, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // A null value gives null for every target type, including the array types, rather
            // than an empty array.
            if (value == null)
            {
                return null;
            }

            // Only these exact types are intercepted; any other type, such as List<string>, falls
            // through to the general converter.
            if (type == typeof(string[]))
            {
                return ConvertToStringArray(value);
            }

            if (type == typeof(long[]))
            {
                return ConvertToLongArray(value);
            }

            if (type == typeof(int[]))
            {
                return ConvertToIntArray(value);
            }

            if (type == typeof(DateTime))
            {
                return ConvertToDateTime(value);
            }
            
            if (type == typeof(DateTimeOffset))
            {
                return ConvertToDateTimeOffset(value);
            }

            return _valueConverter.Convert(value, type);
        }

        private string[] ConvertToStringArray(object value)
        {
            // Typed array cases convert element by element, so each element goes through the
            // general string conversion.
            switch (value)
            {
                case object[] objs:
                    return Array.ConvertAll(objs, ConvertToString);

                case long[] longs:
                    return Array.ConvertAll(longs, ConvertToString);

                case int[] ints:
                    return Array.ConvertAll(ints, ConvertToString);

                default:
                    // Arrays of other element types, such as double[], go to the general converter
                    // as a whole, and a single scalar becomes a one-element array.
                    return value.GetType().IsArray ? (string[])_valueConverter.Convert(value, typeof(string[])) : new[] { ConvertToString(value) };
            }
        }
        
        private long[] ConvertToLongArray(object value)
        {
            switch (value)
            {
                case object[] objs:
                    return Array.ConvertAll(objs, ConvertToLong);

                case int[] ints:
                    return Array.ConvertAll(ints, ConvertToLong);

                default:
                    // As with strings, an array is handed over as a whole, and a scalar value is
                    // wrapped into a single-element long array.
                    return value.GetType().IsArray ? (long[])_valueConverter.Convert(value, typeof(long[])) : new[] { ConvertToLong(value) };
            }
        }

        private int[] ConvertToIntArray(object value)
        {
            switch (value)
            {
                case object[] objs:
                    return Array.ConvertAll(objs, ConvertToInt);

                default:
                    // There is no case for long[], so a long array takes this branch and goes to
                    // the general converter whole.
                    return value.GetType().IsArray ? (int[])_valueConverter.Convert(value, typeof(int[])) : new[] { ConvertToInt(value) };
            }
        }

        /// <summary>
        /// These typed overloads let Array.ConvertAll bind to int[] and long[] element types
        /// without first boxing the arrays into object[].
        /// </summary>
        string ConvertToString(object obj)
        {
            return (string)_valueConverter.Convert(obj, typeof(string));
        }

        string ConvertToString(long obj)
        {
            return (string)_valueConverter.Convert(obj, typeof(string));
        }
        
        string ConvertToString(int obj)
        {
            return (string)_valueConverter.Convert(obj, typeof(string));
        }

        /// <summary>
        /// The cast unboxes the general converter's result, so that result must be a boxed int.
        /// </summary>
        int ConvertToInt(object obj)
        {
            return (int)_valueConverter.Convert(obj, typeof(int));
        }

        long ConvertToLong(object obj)
        {
            return (long)_valueConverter.Convert(obj, typeof(long));
        }

        long ConvertToLong(int obj)
        {
            return (long)_valueConverter.Convert(obj, typeof(long));
        }
        
        object ConvertToDateTime(object value)
        {
            // if TimeSpan, use Today's date
            if (value is TimeSpan ts)
            {
                // DateTime.Now.Date is local midnight, so a span of 1.02:00 gives tomorrow at
                // 02:00 local time with Kind Local.
                return DateTime.Now.Date.Add(ts);
            }

            if (value is DateTimeOffset dto)
            {
                // A zero offset keeps the same instant as UTC, while any other offset is moved
                // into the machine's local zone. For example, 10:00 at +02:00 becomes local time
                // on a machine set to +01:00, shown as 09:00.
                return dto.Offset == TimeSpan.Zero ? dto.UtcDateTime : dto.LocalDateTime;
            }

            // Checked before the general converter, so only strings that match the SolarWinds
            // formats are parsed here; all other values fall through.
            if (TryGetCustomFieldDateTimeValue(value, out var dateTime))
            {
                return dateTime;
            }

            return (DateTime)_valueConverter.Convert(value, typeof(DateTime));
        }
        
        DateTimeOffset ConvertToDateTimeOffset(object value)
        {
            // if TimeSpan, use Today's date
            if (value is TimeSpan ts)
            {
                // .Date yields a DateTime at midnight, and adding the span then converting it
                // gives today at that time of day under the local offset.
                return DateTimeOffset.Now.Date.Add(ts);
            }

            if (value is DateTime dt)
            {
                if (dt.Kind == DateTimeKind.Unspecified)
                {
                    // DateTimeOffset will assume Kind=Utc otherwise, so we need to be explicit
                    dt = DateTime.SpecifyKind(dt, DateTimeKind.Local);
                }

                return new DateTimeOffset(dt);
            }

            // Any other value, including strings, is left entirely to the general converter.
            return (DateTimeOffset)_valueConverter.Convert(value, typeof(DateTimeOffset));
        }
        
        /// HACK.
        /// SolarWinds incorrectly treats custom field datetimes as strings instead of 
        /// actual datetimes in the API response. This means that with the XMLRPC API,
        /// users can't get the datetime value (since our SiteAPI method GetDefaultFields
        /// returns all values as strings).
        ///
        /// When we are expecting/trying to convert a datetime, try to convert from this
        /// incorrect string to a datetime.
        ///
        /// ContractFamilyId is a list type (dropdown) and the time being erroneously returned is 
        /// the contract's creation date.
        public static bool TryGetCustomFieldDateTimeValue(object value, out object dateTimeValue)
        {
            // Non-string values and non-matching strings return false with a null result.
            dateTimeValue = null;

            // The second format is tried only if the first fails. It has two spaces after the dash
            // and takes a one- or two-digit hour, while the first needs exactly two hour digits.
            // AssumeLocal gives the result Kind Local.
            if (value is string strValue                        
                    && (DateTime.TryParseExact(
                            strValue,
                            // This is the most common datetime format in the SW API
                            "MMM dd, yyyy - hh:mmtt",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AssumeLocal,
                            out DateTime defaultDateTimeFieldValue)
                            ||
                        DateTime.TryParseExact(
                            strValue,
                            // This is the one SW uses for ContractFamilyId...
                            "MMM dd, yyyy -  h:mmtt",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AssumeLocal,
                            out defaultDateTimeFieldValue)))
            {
                dateTimeValue = defaultDateTimeFieldValue;
                return true;
            }

            return false;
        }
    }
}
