/*
 * Extension methods over one shared SlackValueConverter. They give typed shortcuts for bool,
 * TimeSpan, string, int, double, long and DateTime, plus general ConvertTo and TryConvertTo. Guard
 * helpers throw an exception supplied by the caller when a value is null or empty.
 * ConvertToDateTimeOffset turns Unix seconds into a nullable DateTimeOffset and is what
 * ModelMapper uses for user-group times.
 */
using System;
using EnsureThat;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Slack.Helpers
{
    public static class ValueConverterEx
    {
        /// <summary>
        /// One instance serves every call; the converter's own Convert keeps no state between
        /// calls.
        /// </summary>
        private static readonly SlackValueConverter ValueConverter = new SlackValueConverter();


        /// <summary>
        /// func is checked even when value is fine, but it runs only on failure, so the exception
        /// is built only when it is thrown.
        /// </summary>
        public static string ThrowIfNullOrEmpty(
            this string value,
            Func<Exception> func)
        {
            Ensure.Any.IsNotNull(func, nameof(func));

            if (string.IsNullOrEmpty(value))
            {
                throw func();
            }

            return value;
        }

        /// <summary>
        /// Only null fails here; unlike the string guard, an empty string passes.
        /// </summary>
        public static object ThrowIfNull(
            this object value,
            Func<Exception> func)
        {
            Ensure.Any.IsNotNull(func, nameof(func));

            if (value == null)
            {
                throw func();
            }

            return value;
        }

        public static TValue ConvertTo<TValue>(this object value)
        {
            return ValueConverter.Convert<TValue>(value);
        }

        public static bool TryConvertTo<TValue>(this object value, out TValue result)
        {
            return ValueConverter.TryConvert(value, out result);
        }

        public static object ConvertTo(this object value, Type conversionType)
        {
            return ValueConverter.Convert(value, conversionType);
        }

        public static bool ConvertToBool(this object value)
        {
            return value.ConvertTo<bool>();
        }

        public static TimeSpan ConvertToTimeSpan(this object value)
        {
            return value.ConvertTo<TimeSpan>();
        }

        /// <summary>
        /// A null conversion result becomes an empty string, so callers never receive null from
        /// this shortcut.
        /// </summary>
        public static string ConvertToString(this object value)
        {
            return value.ConvertTo<string>() ?? string.Empty;
        }

        public static int ConvertToInt(this object value)
        {
            return value.ConvertTo<int>();
        }
        
        public static double ConvertToDouble(this object value)
        {
            return value.ConvertTo<double>();
        }

        public static long ConvertToLong(this object value)
        {
            return value.ConvertTo<long>();
        }

        public static DateTime ConvertToDateTime(this object value)
        {
            return value.ConvertTo<DateTime>();
        }

        /// <summary>
        /// Zero is treated as "not set" and gives null; other values are Unix seconds.
        /// </summary>
        public static DateTimeOffset? ConvertToDateTimeOffset(this long value)
        {
            // Any non-zero value is taken as seconds at offset zero: 86400 gives one day after the
            // Unix epoch.
            return value == 0 ? (DateTimeOffset?)null : DateTimeOffset.FromUnixTimeSeconds(value);
        }
    }
}
