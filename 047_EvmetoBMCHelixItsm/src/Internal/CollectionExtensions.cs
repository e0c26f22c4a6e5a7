/*
 * Adds a Contains overload that reports whether any string in a collection equals a value under a
 * chosen StringComparison.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public static class CollectionExtensions
    {
        public static bool Contains(this ICollection<string> source, string value, System.StringComparison comparison)
        {
            // Throws when source is null; an empty collection yields false.
            return Ensure.Any.IsNotNull(source, nameof(source))
                         .Any(x => x.Equals(value, comparison));
        }
    }
}
