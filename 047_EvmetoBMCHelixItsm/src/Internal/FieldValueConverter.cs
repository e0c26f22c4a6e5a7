/*
 * Converts field values into requested .NET types, overriding a shared converter base. Convert
 * first deals with null and Nullable targets, then returns exact type matches and DBNull
 * unchanged, turns switch parameters into bools and unwraps PSObjects. It then dispatches on the
 * target type to helpers for Money, dates, time spans, GUIDs, strings, bytes and secure strings.
 * Remaining IConvertible values fall back to Convert.ChangeType, and anything else throws
 * InvalidCastException. Date results pass through TrimMilliseconds.
 */
using System;
using System.Globalization;
using System.Management.Automation;
using System.Security;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public sealed class FieldValueConverter :ValueConverterBase
    {
        public override object Convert(object value, Type conversionType, CultureInfo cultureInfo)
        {
            if (conversionType == null)
            {
                throw new ArgumentNullException(nameof(conversionType));
            }

            // Non-null only for Nullable targets, for example int? gives int.
            var underlyingType = Nullable.GetUnderlyingType(conversionType);
            if (value == null)
            {
                // Null may go to reference types and Nullable targets but not plain value types:
                // null to int throws, null to int? returns null.
                if (conversionType.IsValueType && underlyingType == null)
                {
                    throw new InvalidCastException("Cannot convert $null to an instance of " + conversionType.FullName);
                }

                return null;
            }

            if (underlyingType != null)
            {
               // Retries with the inner type, so 5 for int? converts exactly as 5 for int.
               return Convert(value, underlyingType, cultureInfo);
            }

            if (value.GetType() == conversionType)
            {
                return value;
            }

            // DBNull is returned as-is whatever the target type, so a caller can receive DBNull
            // instead of the requested type.
            if (value == DBNull.Value)
            {
                return value;
            }

            if (value is SwitchParameter switchParameter)
            {
                return switchParameter.ToBool();
            }

            // Retries with the wrapped base object; a PSObject whose base is null falls through to
            // the type checks.
            if (value is PSObject psObject && psObject.BaseObject != null)
            {
                return Convert(psObject.BaseObject, conversionType, cultureInfo);
            }

            if (conversionType == typeof(Money))
            {
                // Money is parsed from the value's string form.
                return Money.Parse(value.ToString());
            }

            if (conversionType == typeof(DateTimeOffset))
            {
                return ConvertToDateTimeOffset(value);
            }

            if (conversionType == typeof(DateTime))
            {
                return ConvertToDateTime(value, cultureInfo);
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

            if (conversionType == typeof(byte[]))
            {
                return ConvertToBytes(value);
            }

            if (conversionType == typeof(SecureString))
            {
                return ConvertToSecureString(value);
            }

            // Fallback for primitives; ChangeType uses cultureInfo.
            if (value is IConvertible convertibleValue)
            {
                // Covers numeric, bool and char targets, e.g. "42" to int gives 42; a target
                // ChangeType cannot reach throws InvalidCastException.
                return System.Convert.ChangeType(convertibleValue, conversionType, cultureInfo);
            }

            throw new InvalidCastException("Cannot convert " + value.GetType().FullName + " to an instance of " + conversionType.FullName + ".");
        }

        private static byte[] ConvertToBytes(object value)
        {
            // Bytes are the UTF-8 encoding of ToString, e.g. "abc" gives three bytes.
            return System.Text.Encoding.UTF8.GetBytes(value.ToString());
        }

        private static DateTime ConvertToDateTime(object value, IFormatProvider formatProvider)
        {
            switch (value)
            {
                case DateTime dt:
                    return dt.TrimMilliseconds();

                case DateTimeOffset dto:
                    // Keeps the clock time and drops the offset, so 10:00+02:00 becomes 10:00 with
                    // Unspecified kind.
                    return dto.DateTime.TrimMilliseconds();

                case string s:
                    return ConvertToDateTime(s).TrimMilliseconds();

                case IConvertible convertible:
                    // Other IConvertible values use their own ToDateTime; numeric types throw
                    // InvalidCastException there.
                    return convertible.ToDateTime(formatProvider).TrimMilliseconds();

                default:
                    throw new FormatException($"Unable to convert '{value}' to System.DateTime");
            }
        }

        /// <remarks>
        /// Implements the DateTime hierarchy specified at
        /// https://docs.microsoft.com/en-us/dotnet/standard/base-types/standard-date-and-time-format-strings
        /// </remarks>
        private static DateTime ConvertToDateTime(string value)
        {
            // Formats are tried from strictest to loosest and the first match wins; with
            // RoundtripKind a trailing Z gives Utc, an offset gives Local and no zone gives
            // Unspecified.
            if (DateTime.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var result))
            {
                return result;
            }

            if (DateTime.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
            {
                // RFC1123 text is always GMT, so the kind is set to Utc.
                return DateTime.SpecifyKind(result, DateTimeKind.Utc);
            }

            // AdjustToUniversal keeps the parsed time in UTC before the kind is set explicitly.
            if (DateTime.TryParseExact(value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result))
            {
                return DateTime.SpecifyKind(result, DateTimeKind.Utc);
            }

            if (DateTime.TryParseExact(value, "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                // Sortable text carries no zone, so it is read as local time.
                return DateTime.SpecifyKind(result, DateTimeKind.Local);
            }

            // Last resort: any invariant-culture date text, read as local when no zone is given.
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                return result;
            }

            throw new FormatException($"Unable to convert '{value}' to System.DateTime");
        }

        private static DateTimeOffset ConvertToDateTimeOffset(object value)
        {
            switch (value)
            {
                case DateTimeOffset dto:
                    return dto.TrimMilliseconds();

                case DateTime dt:
                    // The offset comes from the DateTime's Kind: Utc gives +00:00, while Local and
                    // Unspecified take the local zone's offset.
                    return new DateTimeOffset(dt).TrimMilliseconds();

                case string s:
                    return ConvertToDateTimeOffset(s).TrimMilliseconds();

                // Unlike the DateTime path, numbers and other IConvertible values are rejected
                // here.
                default:
                    throw new FormatException($"Unable to convert '{value}' to System.DateTimeOffset");
            }
        }

        private static DateTimeOffset ConvertToDateTimeOffset(string value)
        {
            if (DateTimeOffset.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var result))
            {
                return result;
            }

            if (DateTimeOffset.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result))
            {
                return result;
            }

            if (DateTimeOffset.TryParseExact(value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result))
            {
                return result;
            }

            // Zone-less text is taken as local before the method gives up.
            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                return result;
            }

            throw new FormatException($"Unable to convert '{value}' to System.DateTimeOffset");
        }

        private static Guid ConvertToGuid(object value)
        {
            // Only strings are parsed, and Guid.Parse throws FormatException on malformed text; a
            // Guid input was already returned earlier.
            if (!(value is string strValue))
            {
                throw new FormatException($"Unable to convert '{value}' to a System.Guid");
            }

            return Guid.Parse(strValue);
        }

        private static SecureString ConvertToSecureString(object value)
        {
            if (!(value is string strValue))
            {
                // Non-string input yields an empty SecureString instead of an error.
                return new SecureString();
            }

            return strValue.ToSecureString();
        }

        private static string ConvertToString(object value)
        {
            if (value is SecureString secureString)
            {
                // A SecureString is turned back into plain text; every other value uses ToString.
                return secureString.ToUnsecureString();
            }

            return value.ToString();
        }

        private static TimeSpan ConvertToTimeSpan(object value, IFormatProvider formatProvider)
        {
            switch (value)
            {
                case TimeSpan ts:
                    return ts;

                case string s:
                    // Strings use TimeSpan.Parse, e.g. "01:30:00" is 90 minutes.
                    return TimeSpan.Parse(s, formatProvider);

                case IConvertible convertible:
                    // Numbers count whole seconds, so 90 becomes 00:01:30; Convert.ToInt64 rounds
                    // fractions, e.g. 2.5 to 2.
                    return TimeSpan.FromSeconds(System.Convert.ToInt64(convertible));

                default:
                    throw new FormatException($"Unable to convert '{value}' to System.TimeSpan");
            }
        }
    }
}
