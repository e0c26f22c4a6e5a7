/*
 * Formats a composite string with the invariant culture, independent of the thread's culture.
 */
using System.Globalization;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public static class StringExtensions
    {
        public static string FormatWith(this string source, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, source, arguments);
        }
    }
}
