/*
 * Removes the percent-sign wildcard characters from either or both ends of a string. Null input
 * throws rather than returning null.
 */
using System;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class StringExtensions
    {
        public static string TrimWildcards(this string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Every consecutive percent sign at each end is removed, so "%%abc%" becomes "abc",
            // while inner ones like "a%b" are kept.
            return source.Trim('%');
        }

        public static string TrimLeadingWildcards(this string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return source.TrimStart('%');
        }

        public static string TrimTrailingWildcards(this string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return source.TrimEnd('%');
        }
    }
}
