using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    public enum CsvOptions
    {
        None = 0,
        RemoveEmptyEntries = 1 << 0
    }

    public static class EnumerableExtensions
    {
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T newItem)
        {
            // The null check runs on the first MoveNext, not at the call, because the method is an
            // iterator.
            if (source == null) throw new ArgumentNullException(nameof(source));

            foreach (var item in source)
                yield return item;

            // The new item is yielded only after the source is fully enumerated, so an endless
            // source never reaches it.
            yield return newItem;
        }

        /// <summary>
        /// Converts a sequence of object values to a string of comma-separated values.
        /// </summary>
        /// <param name="source">The source sequence of values.</param>
        /// <param name="options">Controls whether null and empty entries are removed or left in.</param>
        /// <returns>
        /// A string of comma-separated values.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static string ToCsv(this IEnumerable<object> source, CsvOptions options)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            // An empty source gives an empty string. Items are joined with no space, so "a" and
            // "b" give "a,b".
            return string.Join(",", source.ToCsvItems(options));
        }

        /// <summary>
        /// Converts a sequence of object values to a string of comma-separated values.
        /// </summary>
        /// <param name="source">The source sequence of values.</param>
        /// <returns>A string of comma-separated values.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static string ToCsv(this IEnumerable<object> source)
        {
            return source.ToCsv(CsvOptions.None);
        }

        /// <summary>
        /// Nulls become empty strings before the empty check, so RemoveEmptyEntries drops both null
        /// and "" items.
        /// </summary>
        private static IEnumerable<string> ToCsvItems(this IEnumerable<object> source, CsvOptions options)
        {
            var values = source.ToStrings();

            foreach (var value in values)
            {
                // Skip the value if we're removing empty values and the value is empty.
                if (options == CsvOptions.RemoveEmptyEntries && value.IsNullOrEmpty())
                    continue;

                // quote if containing a quote or a comma.
                if (value.Contains("\"") || value.Contains(","))
                {
                    // Embedded quotes are doubled and the whole value is wrapped. For example, say
                    // "hi" becomes "say ""hi""". A value holding a comma is quoted too.
                    yield return "\"{0}\"".FormatWith(value.Replace("\"", "\"\""));
                    continue;
                }

                yield return value;
            }
        }

        /// <summary>
        /// Converts all items to a string using the ToString method, with nulls returned as empty.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>A sequence of values converted to strings.</returns>
        public static IEnumerable<string> ToStrings(this IEnumerable<object> source)
        {
            // Conversion is lazy and happens each time the result is enumerated.
            return source.Select(x => x == null ? string.Empty : x.ToString());
        }
    }
}
