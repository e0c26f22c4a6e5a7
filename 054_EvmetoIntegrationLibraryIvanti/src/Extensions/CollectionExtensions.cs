/*
 * Adds each item of a sequence to a collection in enumeration order, throwing when the target
 * collection is null.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Ivanti.Extensions
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> values)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // A null source counts as empty rather than as an error, so it leaves the collection
            // unchanged.
            if (values == null)
            {
                return;
            }

            foreach (var val in values)
            {
                collection.Add(val);
            }
        }
    }
}
