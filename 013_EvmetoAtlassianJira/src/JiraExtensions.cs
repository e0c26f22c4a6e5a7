using System.Management.Automation;

namespace Evmeto.Atlassian.Jira
{
    /// <summary>
    /// String and PSObject helpers that the designers, the query builder and the output mappers share.
    /// </summary>
    internal static class JiraExtensions
    {
        /// <summary>
        /// Removes one pair of surrounding double quotes, so "\"Story Points\"" gives "Story Points".
        /// </summary>
        public static string TrimQuotes(this string source)
        {
            if (source != null && source.Length >= 2 && source[0] == '"' && source[source.Length - 1] == '"')
            {
                return source.Substring(1, source.Length - 2);
            }

            return source;
        }

        /// <summary>
        /// Escapes backslashes and double quotes so the text can stand inside a quoted JQL string.
        /// </summary>
        public static string EscapeJqlText(this string source)
        {
            return source?.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Makes typeName the most specific type name of the object, which formatting looks up first.
        /// </summary>
        public static void SetTypeInformation(this PSObject source, string typeName)
        {
            source.TypeNames.Insert(0, typeName);
        }
    }
}
