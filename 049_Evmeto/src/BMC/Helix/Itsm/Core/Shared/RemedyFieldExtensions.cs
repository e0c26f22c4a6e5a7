/*
 * Runs a visitor over every field in a sequence.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public static class RemedyFieldExtensions
    {
        public static void Accept(this IEnumerable<HelixField> source, IFieldVisitor visitor)
        {
            foreach (var field in Ensure.Any.IsNotNull(source, nameof(source)))
            {
                // The visitor is checked per field, so an empty source with a null visitor passes
                // without error.
                field.Accept(Ensure.Any.IsNotNull(visitor, nameof(visitor)));
            }
        }

        public static IEnumerable<T> Accept<T>(this IEnumerable<HelixField> source, IFieldVisitor<T> visitor)
        {
            // Select is lazy: fields are visited only when the result is enumerated, and again on
            // each enumeration.
            return Ensure.Any.IsNotNull(source, nameof(source))
                .Select(x => x.Accept(Ensure.Any.IsNotNull(visitor, nameof(visitor))));
        }
    }
}
