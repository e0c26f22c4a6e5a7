using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    /// <summary>
    /// Provides helper methods for interacting with collections that support IEnumerable{T}.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Computes a valid hash code from the specified sequence of values.
        /// </summary>
        /// <param name="source">A collection of hashcodes to combine into one.</param>
        /// <returns>
        /// A valid combined hash code for use in System.Object.GetHashCode.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="source"/> is <see langword="null"/>.
        /// </exception>
        /// <remarks>
        /// THIS METHOD IS NOT SECURE. DO NOT USE IT TO VALIDATE DATA IN ANY WAY.
        /// </remarks>
        public static int CombineHashCodes(this IEnumerable<int> source)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            // This is a djb2-style fold: each step computes hash * 33 XOR next, starting from
            // 5381. Overflow wraps silently in the default unchecked context. Order matters, so
            // {1,2} and {2,1} differ. An empty sequence returns 5381, and a single 0 gives 177573.
            return source.Aggregate(5381, (hash, next) => ((hash << 5) + hash) ^ next);
        }

        /// <summary>
        /// Creates a comma-delimited string from an enumerable sequence.
        /// </summary>
        /// <param name="source">The sequence of values from which to create the delimited string.</param>
        /// <returns>
        /// A comma-delimited string composed of the strings resulting from 
        /// ToString calls on each item in the specified sequence.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="source"/> is <see langword="null"/>.
        /// </exception>
        /// <remarks>
        /// Any part of the generated string that contains a double-quote character (") 
        /// will be included in the string wrapped with additional double-quote characters.
        /// Any double-quote characters in the string will be escaped with a second double-quote.
        /// </remarks>
        public static string ToCsv(this IEnumerable<object> source)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            // An empty sequence yields an empty string.
            return string.Join(",", ToCsvItems(source));
        }

        private static IEnumerable<string> ToCsvItems(this IEnumerable<object> source)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            foreach (var item in ToStringSequence(source))
            {
                // Only a double quote triggers wrapping, so a"b becomes "a""b". Items containing
                // commas or line breaks are emitted as is.
                if (item.Contains("\""))
                {
                    // Item contains a quote char: wrap it in quotes, and double any quote chars.
                    yield return "\""+ item.Replace("\"", "\"\"") + "\"";
                    continue;
                }

                yield return item;
            }
        }

        private static IEnumerable<string> ToStringSequence(this IEnumerable<object> source)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            // Null items become empty strings but still take a slot, so {1, null, 2} gives "1,,2".
            return source.Select(x => x == null ? string.Empty : x.ToString());
        }

    }
}
