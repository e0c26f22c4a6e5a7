using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Common.Extensions
{
    /// <summary>
    /// Options for <see cref="EnumerableExtensions.ToCsv"/>.
    /// </summary>
    [Flags]
    public enum CsvOptions
    {
        /// <summary>Null and empty entries are left out.</summary>
        None = 0,

        /// <summary>Null and empty entries keep their place as empty fields.</summary>
        IncludeEmpty = 1 << 0
    }

    /// <summary>
    /// Extensions for sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Converts a sequence of values to a string of comma-separated values.
        /// </summary>
        /// <param name="source">The source sequence of values.</param>
        /// <param name="options">Controls whether null and empty entries are left out (the default) or kept.</param>
        /// <returns>A string of comma-separated values; an empty string for an empty sequence.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static string ToCsv(this IEnumerable<object> source, CsvOptions options = CsvOptions.None)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            return string.Join(",", source.ToCsvItems((options & CsvOptions.IncludeEmpty) != 0));
        }

        private static IEnumerable<string> ToCsvItems(this IEnumerable<object> source, bool includeEmpty)
        {
            foreach (var value in source.Select(x => x == null ? string.Empty : x.ToString()))
            {
                if (value.Length == 0 && !includeEmpty)
                    continue;

                // Only a value holding a quote is quoted, with its quotes doubled: say "hi" becomes
                // "say ""hi""". A value holding a comma is written as it is.
                yield return value.Contains("\"")
                    ? "\"" + value.Replace("\"", "\"\"") + "\""
                    : value;
            }
        }
    }
}
