namespace Evmeto.SqlServer.Domain
{
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Text helpers for building SQL: formatting, bracketed names and LIKE patterns.
    /// </summary>
    public static class StringEx
    {
        public static bool IsNullOrEmpty(string value) => string.IsNullOrEmpty(value);

        public static string FormatWith(this string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        /// <summary>
        /// A column or table name with each dotted part in brackets, e.g. "dbo.T" gives "[dbo].[T]".
        /// </summary>
        public static string ToQualifiedName(this string name) => Strings.GetSafeTableName(name);

        public static string GetSafeTableName(this string name) => Strings.GetSafeTableName(name);

        public static string GetQualifiedName(this string schema, string name) => Strings.GetQualifiedName(schema, name);

        /// <summary>
        /// Makes %, _ and [ match themselves in a LIKE pattern, e.g. "a_b" gives "a[_]b".
        /// </summary>
        public static string EscapeWildcards(this string value)
        {
            var result = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                if (c == '%' || c == '_' || c == '[')
                {
                    result.Append('[').Append(c).Append(']');
                }
                else
                {
                    result.Append(c);
                }
            }

            return result.ToString();
        }

        public static StringBuilder AppendFormatInvariant(this StringBuilder builder, string format, params object[] arguments)
        {
            return builder.AppendFormat(CultureInfo.InvariantCulture, format, arguments);
        }
    }
}
