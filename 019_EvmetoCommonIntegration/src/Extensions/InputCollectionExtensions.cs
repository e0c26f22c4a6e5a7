using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Extension methods for the IInputCollection object.
    /// </summary>
    public static class InputCollectionExtensions
    {
        /// <summary>
        /// Try get a value of the input collection.
        /// </summary>
        /// <param name="source">Instance of the input collection.</param>
        /// <param name="name">Name of the item to retrieve.</param>
        /// <param name="value">The value of the input, or null if not found.</param>
        /// <returns>True if the value is found.</returns>
        public static bool TryGetValue(this IInputCollection source, string name, out IRuntimeValue value)
        {
            // Contains is checked first, so a missing name gives false instead of an error from
            // the indexer.
            if (source.Contains(name))
            {
                value = source[name];
                return true;
            }
            else
            {
                // The out value is null only when the function returns false.
                value = null;
                return false;
            }
        }

        /// <summary>
        /// Determines whether the input collection contains all of the specified names.
        /// </summary>
        /// <param name="source">The source input collection.</param>
        /// <param name="names">The collection of names to check in the collection.</param>
        /// <returns>True if the input collection contains all of the specified names; otherwise, false.</returns>
        public static bool ContainsAll(this IInputCollection source, IEnumerable<string> names)
        {
            // All stops at the first missing name; an empty name list returns true.
            return names.All(source.Contains);
        }

        /// <summary>
        /// Determines whether the input collection contains all of the specified names.
        /// </summary>
        /// <param name="source">The source input collection.</param>
        /// <param name="names">The collection of names to check in the collection.</param>
        /// <returns>True if the input collection contains all of the specified names; otherwise, false.</returns>
        public static bool ContainsAll(this IInputCollection source, params string[] names)
        {
            // The cast makes the call pick the IEnumerable overload, so this method does not call
            // itself.
            return source.ContainsAll((IEnumerable<string>) names);
        }

        /// <summary>
        /// Determines whether the input collection contains any of the specified names.
        /// </summary>
        /// <param name="source">The source input collection.</param>
        /// <param name="names">The collection of names to check in the collection.</param>
        /// <returns>True if the input collection contains any of the specified names; otherwise, false.</returns>
        public static bool ContainsAny(this IInputCollection source, IEnumerable<string> names)
        {
            // An empty name list returns false.
            return names.Any(source.Contains);
        }

        /// <summary>
        /// Determines whether the input collection contains any of the specified names.
        /// </summary>
        /// <param name="source">The source input collection.</param>
        /// <param name="names">The collection of names to check in the collection.</param>
        /// <returns>True if the input collection contains any of the specified names; otherwise, false.</returns>
        public static bool ContainsAny(this IInputCollection source, params string[] names)
        {
            // The cast makes the call pick the IEnumerable overload and avoids calling itself.
            return source.ContainsAny((IEnumerable<string>) names);
        }
    }
}
