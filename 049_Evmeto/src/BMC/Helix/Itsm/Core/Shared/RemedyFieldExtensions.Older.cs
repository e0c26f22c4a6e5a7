/*
 * Helpers over field metadata: running a visitor across a field list, and reading a field's
 * default value with placeholder defaults removed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EnsureThat;
using Evmeto.Bmc.Helix.Itsm.Core.Shared;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public static class RemedyFieldExtensions
    {
        public static void Accept(this IEnumerable<HelixField> source, IFieldVisitor visitor)
        {
            foreach (var field in Ensure.Any.IsNotNull(source, nameof(source)))
            {
                field.Accept(Ensure.Any.IsNotNull(visitor, nameof(visitor)));
            }
        }

        public static IEnumerable<T> Accept<T>(this IEnumerable<HelixField> source, IFieldVisitor<T> visitor)
        {
            // source is checked at call time, but Select is lazy, so visitor is checked and fields
            // visited only as the result is enumerated.
            return Ensure.Any.IsNotNull(source, nameof(source))
                .Select(x => x.Accept(Ensure.Any.IsNotNull(visitor, nameof(visitor))));
        }

        public static object CleanDefaultValue(this HelixField source)
        {
            if (source is CurrencyField)
            {
                return null;
            }

            // Defaults like $-7$ become null, while $USER$ or ordinary text is returned as is;
            // currency fields always yield null.
            if (source.DefaultValue is string defaultValue &&
                Regex.IsMatch(defaultValue, @"^\$\-\d+\$$"))
            {
                return null;
            }

            return source.DefaultValue;
        }
    }
}
