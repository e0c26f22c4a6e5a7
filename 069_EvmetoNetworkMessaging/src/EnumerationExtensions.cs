/*
 * Adds helpers for string sequences that give an empty string instead of null when no element is
 * found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.NetworkMessaging
{
    public static class EnumerationExtensions
    {
        public static string FirstOrEmptyString(this IEnumerable<string> source)
        {
            return source.FirstOrDefault() ?? String.Empty;
        }

        /// <summary>
        /// An index that is negative or past the end gives an empty string, and so does a null
        /// element. For example, index 3 on two elements gives "".
        /// </summary>
        public static string ElementAtOrEmptyString(this IEnumerable<string> source, Int32 index)
        {
            return source.ElementAtOrDefault(index) ?? String.Empty;
        }
    }
}
