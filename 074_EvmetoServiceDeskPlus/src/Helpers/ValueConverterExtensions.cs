/*
 * Exposes conversions from any object to common types as extension methods. All of them go through
 * one shared ServiceDeskPlusValueConverter, and the typed helpers are thin calls to the generic
 * ConvertTo.
 */
using System;

namespace Evmeto.ServiceDeskPlus.Helpers
{
    public static class ValueConverterExtensions
    {
        private static readonly ServiceDeskPlusValueConverter ValueConverter = new ServiceDeskPlusValueConverter();

        public static TValue ConvertTo<TValue>(this object value) => ValueConverter.Convert<TValue>(value);

        /// <summary>
        /// TryConvertTo reports failure through its return value; the ConvertTo methods leave
        /// failure handling to the converter.
        /// </summary>
        public static bool TryConvertTo<TValue>(this object value, out TValue result) => ValueConverter.TryConvert(value, out result);

        public static object ConvertTo(this object value, Type conversionType) => ValueConverter.Convert(value, conversionType);

        public static bool ConvertToBool(this object value) => value.ConvertTo<bool>();

        public static TimeSpan ConvertToTimeSpan(this object value) => value.ConvertTo<TimeSpan>();

        /// <summary>
        /// Only the string conversion swaps a null result for an empty string. The other helpers
        /// return whatever the converter yields for their type.
        /// </summary>
        public static string ConvertToString(this object value) => value.ConvertTo<string>() ?? string.Empty;

        public static int ConvertToInt(this object value) => value.ConvertTo<int>();

        public static double ConvertToDouble(this object value) => value.ConvertTo<double>();

        public static long ConvertToLong(this object value) => value.ConvertTo<long>();

        public static DateTime ConvertToDateTime(this object value) => value.ConvertTo<DateTime>();

        public static DateTimeOffset ConvertToDateTimeOffset(this object value) => value.ConvertTo<DateTimeOffset>();
    }
}
