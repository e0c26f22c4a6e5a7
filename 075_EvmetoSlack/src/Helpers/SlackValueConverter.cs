/*
 * Converts loosely typed values, including PowerShell wrappers, into requested .NET types, and
 * converts between dates and Slack timestamp strings. Convert unwraps Nullable<T> and handles
 * null. DoConvert returns values that need no work, unwraps PSObject, and then sends the value to
 * a routine for DateTimeOffset, DateTime, TimeSpan, Guid, string or SecureString. Any other target
 * falls back to Convert.ChangeType for IConvertible values. Conversion failures in these routines
 * are reported as FormatException.
 */
using System;
using System.Globalization;
using System.Management.Automation;
using System.Security;
using EnsureThat;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;


namespace Evmeto.Slack.Helpers
{
    public sealed class SlackValueConverter : ValueConverterBase
    {
        /// <summary>
        /// For null, the target decides the result. For example, int? or string gives null, while
        /// int throws "Unable to convert 'null' to Int32". A non-null value converts to the
        /// underlying type, so "5" requested as int? is converted as int.
        /// </summary>
        public override object Convert(object value, Type conversionType, CultureInfo cultureInfo)
        {
            Ensure.Any.IsNotNull(conversionType, nameof(conversionType));

            var nullableType = Nullable.GetUnderlyingType(conversionType);

            if (value != null)
            {
                return DoConvert(value, nullableType ?? conversionType, cultureInfo);
            }

            if (conversionType.IsValueType && nullableType == null)
                throw InvalidConversionException(null, conversionType);

            return null;
        }

        /// <summary>
        /// Gives whole Unix seconds as invariant digits, so 90 seconds after the epoch becomes "90"
        /// and any fraction of a second is dropped.
        /// </summary>
        public static string ConvertToTimestamp(DateTimeOffset dateTime)
        {
            return dateTime.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
        }

        public static string ConvertToTimestamp(DateTime dateTime)
        {
            return dateTime.ToUnixTime().ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The offset from FromUnixTimeSeconds is zero, so the DateTime shows UTC clock time but
        /// carries Unspecified kind.
        /// </summary>
        public static DateTime ConvertTimestampToDateTime(string value)
        {
            return ConvertTimestampToDateTimeOffset(value).DateTime;
        }

        /// <summary>
        /// Only the part before the dot is read, as whole seconds: "1234.5678" gives 1234 seconds
        /// after the epoch. "1234" also works, and "1.2.3" or a non-numeric first part throws.
        /// Empty pieces are removed, so ".5" is read as 5 seconds.
        /// </summary>
        public static DateTimeOffset ConvertTimestampToDateTimeOffset(string value)
        {
            Ensure.String.IsNotNullOrEmpty(value, nameof(value));

            var splitted = value
                .Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            if (splitted.Length != 1 && splitted.Length != 2)
                throw InvalidTimestampException(value);

            var hasMilliseconds = long.TryParse(splitted[0], out var milliseconds);

            if (!hasMilliseconds)
                throw InvalidTimestampException(value);

            return DateTimeOffset.FromUnixTimeSeconds(milliseconds);
        }

        /// <summary>
        /// The order of cases matters: DateTime and string both implement IConvertible. Their cases
        /// must come first, or strings would go to IConvertible.ToDateTime instead of the format
        /// list below. A DateTimeOffset gives its UTC time.
        /// </summary>
        private static DateTime ConvertToDateTime(object value, IFormatProvider formatProvider)
        {
            switch (value)
            {
                case DateTime x:
                    return x;
                case DateTimeOffset x:
                    return x.UtcDateTime;
                case string x:
                    return ConvertToDateTime(x);
                case IConvertible x:
                    return x.ToDateTime(formatProvider);
                default:
                    throw InvalidConversionException(value, typeof(DateTime));
            }
        }

        /// <summary>
        /// Patterns are tried from strictest to loosest. Round-trip "o" keeps the kind in the text,
        /// "r" and "u" are UTC, and zone-less sortable "s" is marked Local. The last try is a
        /// lenient invariant parse assuming local time.
        /// </summary>
        private static DateTime ConvertToDateTime(string value)
        {
            if (DateTime.TryParseExact(value, "o", CultureInfo.InvariantCulture,
                DateTimeStyles.RoundtripKind, out var x))
                return x;

            if (DateTime.TryParseExact(value, "r", CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal, out x))
                return DateTime.SpecifyKind(x, DateTimeKind.Utc);

            if (DateTime.TryParseExact(value, "u", CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal, out x))
                return DateTime.SpecifyKind(x, DateTimeKind.Utc);

            if (DateTime.TryParseExact(value, "s", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal, out x))
                return DateTime.SpecifyKind(x, DateTimeKind.Local);

            if (DateTime.TryParse(value, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal, out x))
                return x;

            throw InvalidConversionException(value, typeof(DateTime));
        }

        private static DateTimeOffset ConvertToDateTimeOffset(object value)
        {
            switch (value)
            {
                case DateTimeOffset x:
                    return x;
                case DateTime x:
                    // A DateTime of Utc kind gets offset zero; one of Local or Unspecified kind
                    // gets the machine's local offset.
                    return new DateTimeOffset(x);
                case string x:
                    return ConvertToDateTimeOffset(x);
                default:
                    throw InvalidConversionException(value, typeof(DateTimeOffset));
            }
        }

        /// <summary>
        /// Tries exact patterns first, then a lenient invariant parse that assumes the local offset
        /// when the text has none.
        /// </summary>
        private static DateTimeOffset ConvertToDateTimeOffset(string value)
        {
            if (DateTimeOffset.TryParseExact(value, "K", CultureInfo.InvariantCulture,
                DateTimeStyles.RoundtripKind, out var x))
                return x;

            if (DateTimeOffset.TryParseExact(value, "r", CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal, out x))
                return x;

            if (DateTimeOffset.TryParseExact(value, "u", CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal, out x))
                return x;

            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal, out x))
                return x;

            throw InvalidConversionException(value, typeof(DateTimeOffset));
        }

        /// <summary>
        /// A Guid input never reaches here, because DoConvert returns values already of the target
        /// type. Text that is not a GUID makes Guid.Parse throw.
        /// </summary>
        private static Guid ConvertToGuid(object value)
        {
            if (!(value is string x)) throw InvalidConversionException(value, typeof(Guid));

            return Guid.Parse(x);
        }

        /// <summary>
        /// A value that is not a string yields an empty SecureString rather than an error.
        /// </summary>
        private static SecureString ConvertToSecureString(object value)
        {
            if (!(value is string x)) return new SecureString();

            return x.ToSecureString();
        }

        private static string ConvertToString(object value)
        {
            if (value is SecureString secret) return secret.ToUnsecureString();

            return value.ToString();
        }

        /// <summary>
        /// String comes before IConvertible, so "00:01:30" is parsed as 90 seconds. Other
        /// IConvertible values are read as ticks: 10000000 gives one second.
        /// </summary>
        private static TimeSpan ConvertToTimeSpan(object value, IFormatProvider formatProvider)
        {
            switch (value)
            {
                case TimeSpan x:
                    return x;
                case string x:
                    return TimeSpan.Parse(x, formatProvider);
                case IConvertible x:
                    return new TimeSpan(System.Convert.ToInt64(x));
                default:
                    throw InvalidConversionException(value, typeof(TimeSpan));
            }
        }

        private static object DoConvert(
            object value,
            Type conversionType,
            IFormatProvider cultureInfo)
        {
            // Values already of the target type pass through, so types with no routine below still
            // succeed when no conversion is needed.
            if (value.GetType() == conversionType)
            {
                return value;
            }

            // DBNull is returned unchanged whatever the target type is.
            if (value == DBNull.Value)
            {
                return value;
            }

            // A SwitchParameter always becomes a bool, whatever conversionType was requested.
            if (value is SwitchParameter switchParam)
            {
                return switchParam.ToBool();
            }

            // A PSObject is replaced by its wrapped object so that the type checks below see the
            // real value. With no base object, the wrapper itself continues.
            if (value is PSObject psObject)
            {
                if (psObject.BaseObject != null)
                {
                    value = psObject.BaseObject;
                }
            }

            //Convert Date types to DateTime/DateTimeOffset
            if (conversionType == typeof(DateTimeOffset))
            {
                return ConvertToDateTimeOffset(value).TrimMilliseconds();
            }

            if (conversionType == typeof(DateTime))
            {
                return ConvertToDateTime(value, cultureInfo).TrimMilliseconds();
            }

            if (conversionType == typeof(TimeSpan))
            {
                return ConvertToTimeSpan(value, cultureInfo);
            }

            if (conversionType == typeof(Guid))
            {
                return ConvertToGuid(value);
            }

            if (conversionType == typeof(string))
            {
                return ConvertToString(value);
            }

            if (conversionType == typeof(SecureString))
            {
                return ConvertToSecureString(value);
            }

            // Handles the remaining targets such as numbers and bool: "42" requested as int gives
            // 42. Unconvertible text makes ChangeType throw its own exception.
            if (value is IConvertible convertible)
            {
                return System.Convert.ChangeType(convertible, conversionType, cultureInfo);
            }

            throw InvalidConversionException(value, conversionType);
        }

        /// <summary>
        /// "null" stands in for a missing value, so the message always names something.
        /// </summary>
        private static Exception InvalidConversionException(object value, Type conversionType)
        {
            return new FormatException(
                $"Unable to convert '{value ?? "null"}' to {conversionType.Name}");
        }

        private static Exception InvalidTimestampException(string value)
        {
            return new FormatException($"The value {value} is not a valid Slack timestamp value.");
        }
    }
}
