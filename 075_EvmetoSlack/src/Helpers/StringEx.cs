/*
 * String helpers: ToCommaSeparatedList joins items with commas and turns a null sequence into an
 * empty string; ToSentenceCase turns snake_case text into a sentence.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Slack.Helpers
{
    public static class StringEx
    {
        public static string ToCommaSeparatedList(this IEnumerable<string> items)
        {
            return items != null ? string.Join(",", items) : string.Empty;
        }
        public static string ToSentenceCase(this string value)
        {
            if (value.IsNullOrEmpty())
            {
                return string.Empty;
            }

            value = value.Replace("_", " ");

            // Capitalises a lowercase letter at the start or after '.', ';' or ':' plus optional
            // spaces, so "invalid_auth" becomes "invalid auth" and then "Invalid auth".
            // EnsureEndsWith(".") is applied last.
            var s = Regex.Replace(value, @"(?<=(^|[.;:])\s*)[a-z]",
                match => match.Value.ToUpper());

            return s.EnsureEndsWith(".");
        }
    }
}
