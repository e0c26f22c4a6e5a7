/*
 * Adds string helpers used across the library for emptiness checks, case-insensitive comparison,
 * enum parsing and GUID checks, with null handled by the empty checks and the equality helper.
 */
using System;

namespace Evmeto.Azure.Infrastructure.Integration.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsNotNullOrEmpty(this string str)
        {
            return !str.IsNullOrEmpty();
        }

        public static bool EqualsIgnoreCase(this string str1, string str2)
        {
            // Null-safe: two nulls compare equal, and a null never equals a non-null string.
            return string.Equals(str1, str2, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool ContainsIgnoreCase(this string str, string substr)
        {
            // str must be non-null because IndexOf is called on it; an empty substr always matches
            // at index 0.
            return str.IndexOf(substr, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        public static T ToEnum<T>(this string str) where T: struct
        {
            T result;

            // Enum.TryParse is case-sensitive here and accepts numeric text, so "5" succeeds even
            // when no member has the value 5; failure throws through ExceptionFactory.
            if (Enum.TryParse<T>(str, out result))
                return result;

            throw Exceptions.ExceptionFactory.ConversionToEnumEx(typeof (T).Name, str);
        }

        public static bool IsGuid(this string str)
        {
            if (str.IsNotNullOrEmpty())
            {
                Guid result;
                return Guid.TryParse(str, out result);
            }
            return false;
        }
    }
}
