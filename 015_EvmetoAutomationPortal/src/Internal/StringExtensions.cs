/*
 * Provides string helpers for a negated comparison, for rejecting null or empty input with a
 * caller-built exception, and for mapping a description to an enum value.
 */
using System;
using Evmeto.AutomationPortal.Core.Internal;

namespace Evmeto.AutomationPortal.Internal
{
    internal static class StringExtensions
    {
        public static bool DoesNotEqual(this string source, string value, StringComparison comparisonType)
        {
            return !source.Equals(value, comparisonType);
        }

        public static string ThrowIfNullOrEmpty(this string source, Func<Exception> func)
        {
            if (string.IsNullOrEmpty(source))
            {
                // The factory runs only when the check fails, so no exception is built for valid
                // input.
                throw func();
            }

            return source;
        }

        public static T ToEnum<T>(this string value)
            where T : Enum
        {
            // An unmatched description yields default(T), the enum's zero value, instead of
            // throwing.
            if (!EnumHelper.TryGetValueFromDescription(value, out T t)) return default(T);

            return t;
        }
    }
}
