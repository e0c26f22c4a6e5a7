using System.Globalization;
using System.Text;
using Evmeto.SqlServer.Domain;

namespace Evmeto.IntegrationPack.SqlServer.Extensions
{
    /// <summary>
    /// String and StringBuilder helpers; names are made safe by the shared Strings class.
    /// </summary>
    public static class StringExtensions
    {
        public static string FormatWith(this string format, params object[] arguments)
        {
            // Invariant culture keeps output the same on every machine: "{0}".FormatWith(1.5)
            // gives "1.5", never "1,5".
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        public static StringBuilder AppendFormatInvariant(this StringBuilder builder, string format, params object[] arguments)
        {
            return builder.AppendFormat(CultureInfo.InvariantCulture, format, arguments);
        }

        public static string GetSafeTableName(this string name)
        {
            return Strings.GetSafeTableName(name);
        }

        public static string GetQualifiedName(this string schema, string name)
        {
            return Strings.GetQualifiedName(schema, name);
        }
    }
}
