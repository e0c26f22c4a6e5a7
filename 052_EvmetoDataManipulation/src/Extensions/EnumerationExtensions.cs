/*
 * Return an empty string instead of null when the sequence is empty, the index is out of range or
 * the chosen item is null. For example, ElementAtOrEmptyString(new[] {"a"}, 3) returns "".
 */
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.DataManipulation.Extensions
{
    public static class EnumerationExtensions
    {
        public static string FirstOrEmptyString(this IEnumerable<string> source)
        {
            return source.FirstOrDefault() ?? string.Empty;
        }

        public static string ElementAtOrEmptyString(this IEnumerable<string> source, int index)
        {
            return source.ElementAtOrDefault(index) ?? string.Empty;
        }
    }
}
