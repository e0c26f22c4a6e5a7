using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Adds extension methods to <see cref="IEnumerable{T}"/>
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Appends a single item to an <see cref="IEnumerable{T}"/>
        /// </summary>
        /// <typeparam name="T">The type of data in the collection</typeparam>
        /// <param name="source">The collection.</param>
        /// <param name="newItem">The item.</param>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T newItem)
        {
            // The iterator is deferred, so this check runs on first enumeration, not when Append
            // is called.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            foreach (var item in source)
            {
                yield return item;
            }

            yield return newItem;
        }

        /// <summary>
        /// Converts a non-string collection to a Comma-Separated-Value list (RFC 4180)
        /// </summary>
        /// <param name="source">The <see cref="IEnumerable{T}"/> collection to convert</param>
        /// <returns>A string containing the contents, formatted as an RFC 4180 compliant CSV file</returns>
        public static string ToCsv(this IEnumerable<object> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // An empty sequence gives an empty string; null items become empty fields.
            return string.Join(",", source.ToCsvItems());
        }

        private static IEnumerable<string> ToCsvItems(this IEnumerable<object> source)
        {
            foreach (var value in source.ToStringSequence())
            {
                // Values containing a double quote, a comma or a line break are wrapped; other
                // values are written unquoted.
                if (value.Contains("\"") || value.Contains(",") || value.Contains("\r") || value.Contains("\n"))
                {
                    // Embedded quotes are doubled, so a"b becomes "a""b".
                    yield return "\"{0}\"".FormatWith(value.Replace("\"", "\"\""));
                    continue;
                }

                yield return value;
            }
        }

        private static IEnumerable<string> ToStringSequence(this IEnumerable<object> source)
        {
            return source.Select(x => (x == null) ? string.Empty : x.ToString());
        }
    }
}
