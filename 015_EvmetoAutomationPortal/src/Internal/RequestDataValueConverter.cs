/*
 * Converts values from request data into a requested .NET type. Convert returns an exact type
 * match unchanged and unwraps PowerShell PSObject wrappers recursively. It then sends
 * DateTimeOffset, DateTime, TimeSpan and string targets to dedicated helpers, and every other
 * target through IConvertible. The date helpers try a fixed series of invariant-culture formats
 * before a general parse, and the dates they return have TrimMilliseconds applied.
 */
using System;
using System.Globalization;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.AutomationPortal.Internal
{
    public sealed class RequestDataValueConverter : ValueConverterBase
    {
        public override object Convert(object value, Type conversionType, CultureInfo cultureInfo)
        {
            if (conversionType == null) throw new ArgumentNullException(nameof(conversionType));
            // The value must be non-null, since its type is read first. An exact match returns as
            // is, so a DateTime requested as DateTime never reaches the trimming below.
            if (value.GetType() == conversionType) return value;

            var result = value as PSObject;

            // A PSObject is unwrapped and converted again with the same culture, so the type checks
            // below see the wrapped value.
            if (result != null && result.BaseObject != null) return Convert(result.BaseObject, conversionType, cultureInfo);

            if (conversionType == typeof(DateTimeOffset))
            {
                return ConvertToDateTimeOffset(value);
            }

            if (conversionType == typeof(DateTime))
            {
                return ConvertToDateTime(value, cultureInfo);
            }

            if (conversionType == typeof(TimeSpan)) return ConvertToTimeSpan(value);
            if (conversionType == typeof(string)) return ConvertToString(value);

            var convertible = value as IConvertible;

            // Any other target relies on IConvertible; ChangeType uses the given culture and throws
            // if the value cannot become that type.
            if (convertible != null) return System.Convert.ChangeType(convertible, conversionType, cultureInfo);

            throw new InvalidCastException($"Cannot convert {value.GetType().FullName} to an instance of {conversionType.FullName}.");
        }

        /// <summary>
        /// A plain time span is tried first, so "01:30:00" gives 1.5 hours. Text that only parses
        /// as a time of day, such as "8:15 PM", falls back to DateTime and keeps its TimeOfDay,
        /// 20:15.
        /// </summary>
        private static TimeSpan ConvertFromTimeSpanString(string value)
        {
            TimeSpan result;

            if (TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out result)) return result;

            DateTime dateTimeResult;

            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeResult))
            {
                return dateTimeResult.TimeOfDay;
            }

            throw new FormatException("Unable to convert '" + value + " to a System.TimeSpan");
        }

        private static DateTime ConvertToDateTime(object value, IFormatProvider formatProvider)
        {
            switch (value)
            {
                case DateTime dateTime:
                    return dateTime.TrimMilliseconds();
                case DateTimeOffset dateTimeOffset:
                    // Only the offset's clock time is kept. The offset itself is dropped, and the
                    // result's Kind is Unspecified.
                    return dateTimeOffset.DateTime.TrimMilliseconds();
                case string s:
                    return ConvertToDateTime(s).TrimMilliseconds();
                case IConvertible convertible:
                    // This case is reached by non-string IConvertible values, and it is the only
                    // place the caller's format provider is used.
                    return convertible.ToDateTime(formatProvider).TrimMilliseconds();
                default:
                    throw new FormatException($"Unable to convert '{value}' to System.DateTime");
            }
        }

        /// <summary>
        /// Formats are tried from strictest to loosest, and the first that parses wins. The Kind of
        /// the result depends on which format matched: round-trip keeps its own, r and u give Utc,
        /// s and the general parse assume Local.
        /// </summary>
        private static DateTime ConvertToDateTime(string value)
        {
            DateTime result;

            // try ISO 8601
            if (DateTime.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
            {
                return result;
            }

            // try rfc1123 (a.k.a. r)
            if (DateTime.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
            {
                // since rfc1123 is always GMT, kind = utc
                return DateTime.SpecifyKind(result, DateTimeKind.Utc);
            }

            // try UTC format (UniversalSortableDateTimePattern)
            if (DateTime.TryParseExact(value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result))
            {
                return DateTime.SpecifyKind(result, DateTimeKind.Utc);
            }

            // try local time (SortableDateTimePattern)
            if (DateTime.TryParseExact(value, "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                return DateTime.SpecifyKind(result, DateTimeKind.Local);
            }

            // try DateTime.Parse
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                return result;
            }

            throw new FormatException("Unable to convert '" + value + "' to System.DateTime");
        }

        private static DateTimeOffset ConvertToDateTimeOffset(object value)
        {
            switch (value)
            {
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.TrimMilliseconds();
                case DateTime dateTime:
                    // The offset comes from the DateTime's Kind: Utc gets a zero offset, while
                    // Local or Unspecified gets the machine's local offset.
                    return new DateTimeOffset(dateTime).TrimMilliseconds();
                case string s:
                    return ConvertToDateTimeOffset(s).TrimMilliseconds();
                default:
                    throw new FormatException($"Unable to convert '{value}' to System.DateTimeOffset");
            }
        }

        /// <summary>
        /// Unlike the DateTime parser, this one has no "s" step. Such text reaches the general
        /// parse, which assumes the local offset when none is given.
        /// </summary>
        private static DateTimeOffset ConvertToDateTimeOffset(string value)
        {
            DateTimeOffset result;

            // try ISO 8601
            if (DateTimeOffset.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
            {
                return result;
            }

            // try rfc1123 (a.k.a. r)
            if (DateTimeOffset.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result))
            {
                return result;
            }

            // try UTC format (UniversalSortableDateTimePattern)
            if (DateTimeOffset.TryParseExact(value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result))
            {
                return result;
            }

            // try DateTime.Parse
            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                return result;
            }

            throw new FormatException("Unable to convert '" + value + "' to System.DateTimeOffset");
        }

        private static string ConvertToString(object value)
        {
            var secureString = value as SecureString;

            // Plain values use ToString, ignoring the culture passed to Convert. A SecureString is
            // turned into plain text through ToUnsecureString instead.
            return secureString == null
                ? value.ToString()
                : secureString.ToUnsecureString();
        }

        private static TimeSpan ConvertToTimeSpan(object value)
        {
            switch (value)
            {
                case TimeSpan ts:
                    return ts;
                case string s:
                    return ConvertFromTimeSpanString(s);
                case IConvertible convertible:
                    // Numbers are read as whole seconds, so 90 gives 00:01:30. Convert.ToInt64
                    // rounds fractional values first, and a bool becomes 0 or 1 second.
                    return TimeSpan.FromSeconds(System.Convert.ToInt64(convertible));
                default:
                    throw new FormatException($"Unable to convert '{value}' to System.TimeSpan");
            }
        }
    }
}
