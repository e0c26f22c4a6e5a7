/*
 * String-sequence helpers that return string.Empty instead of null when the wanted element is
 * missing or is itself null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.DataManipulation.Domain
{
    public static class EnumerationExtensions
    {
        public static string FirstOrEmptyString(this IEnumerable<string> source)
        {
            return source.FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// A negative or too-large index also yields string.Empty.
        /// </summary>
        public static string ElementAtOrEmptyString(this IEnumerable<string> source, int index)
        {
            return source.ElementAtOrDefault(index) ?? string.Empty;
        }
    }
}
