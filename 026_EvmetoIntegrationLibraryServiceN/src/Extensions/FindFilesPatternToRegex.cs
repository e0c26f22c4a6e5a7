using System.Text.RegularExpressions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Extensions
{
    /// <summary>
    /// Turns a Windows file mask such as "*.txt" or "report?.pdf" into a regular expression that
    /// matches whole file names, ignoring case as Windows does: '*' is any run of characters and
    /// '?' is one character.
    /// </summary>
    public static class FindFilesPatternToRegex
    {
        public static Regex Convert(string pattern)
        {
            var body = Regex.Escape(pattern.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".");
            return new Regex("^" + body + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
