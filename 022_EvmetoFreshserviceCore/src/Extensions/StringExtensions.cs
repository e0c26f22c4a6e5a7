/*
 * Adds string checks as extension methods. IsGuid rejects null or empty strings first, then
 * accepts any format that Guid.TryParse accepts.
 */
using System;

namespace Evmeto.Freshservice.Core.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsNotNullOrEmpty(this string str)
        {
            return !IsNullOrEmpty(str);
        }

        public static bool IsGuid(this string str)
        {
            return IsNotNullOrEmpty(str) && Guid.TryParse(str, out _);
        }
    }
}
