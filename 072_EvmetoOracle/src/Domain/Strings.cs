/*
 * Builds schema-qualified names. GetQualifiedName joins schema and name with a dot, unquoted.
 * GetSafeTableName splits on dots, drops empty parts and double-quotes each part, so a name made
 * only of dots yields an empty string.
 */
using Evmeto.Oracle.Mixins;
using System;
using System.Linq;

namespace Evmeto.Oracle.Domain
{
    public static class Strings
    {
        public static string GetQualifiedName(string schema, string name)
        {
            return schema + "." + name;
        }

        public static string GetSafeTableName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name cannot be NULL or empty");
            }

            var parts = name.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            var safeParts = parts.Select(x => x.EncloseInDoubleQuotes());

            return string.Join(".", safeParts);
        }
    }
}
