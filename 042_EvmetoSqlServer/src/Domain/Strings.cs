using System;
using System.Globalization;
using System.Linq;

namespace Evmeto.SqlServer.Domain
{
    public static class Strings
    {
        public static string GetQualifiedName(string schema, string name)
        {
            // The parts are joined as given, without brackets, and a null part formats as empty
            // text.
            return FormatInvariant("{0}.{1}", schema, name);
        }
        public static string EncloseInBrackets(this string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Name cannot be NULL or empty");

            // A name already wrapped in brackets is returned as is, so calling this twice never
            // yields double brackets.
            if (name.StartsWith("[") && name.EndsWith("]"))
            {
                return name;
            }

            return string.Format(CultureInfo.InvariantCulture, "[{0}]", name);
        }
        public static string GetSafeTableName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Name cannot be NULL or empty");

            // Empty parts are dropped, so "dbo..Orders" becomes "[dbo].[Orders]".
            string[] pieces = name.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            return string.Join(".", pieces.Select(EncloseInBrackets).ToArray());
        }
        public static string GetSchemaName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("You must provided a non-empty name argument.");

            // Only exactly two parts count, so a three-part name such as "db.dbo.T" yields an
            // empty schema.
            string[] pieces = name.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            if (pieces.Length != 2)
            {
                // We don't have a 2-part name, so we don't have a schema name.
                return String.Empty;
            }

            return pieces[0];
        }
        public static string GetObjectName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("You must provided a non-empty name argument.");

            string[] pieces = name.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            // When we have a schema name, we need to extract the object name from the full table name.
            // If we aren't able to split the provided string, then a simple name was provided to us, and we'll just use it.

            if (pieces.Length != 2)
            {
                // The input is returned unchanged for any other part count, so "db.dbo.T" stays
                // whole.
                return name;
            }

            return pieces[1];
        }
        /// <summary>
        /// A column's parameter name: '@' and the name with every character that may not stand in
        /// a parameter name replaced by '_'.
        /// </summary>
        public static string GetParameterName(string columnName)
        {
            return "@" + new string(columnName.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
        }

        /// <summary>
        /// The positional parameter name for the given index, e.g. "@P0".
        /// </summary>
        public static string GetParameterName(int index)
        {
            return FormatInvariant("@P{0}", index);
        }

        /// <summary>
        /// A parameter name without its leading '@', as it is shown to the user.
        /// </summary>
        public static string RemoveLeadingAmpersand(this string name)
        {
            return string.IsNullOrEmpty(name) ? name : name.TrimStart('@');
        }

        public static string FormatInvariant(string format, params object[] arguments)
        {
            return string.Format(CultureInfo.InvariantCulture, format, arguments);
        }
    }
}
