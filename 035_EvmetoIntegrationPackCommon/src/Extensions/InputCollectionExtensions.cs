using System;
using System.Linq;
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="IInputCollection"/> instances.
    /// </summary>
    public static class InputCollectionExtensions
    {   
        /// <summary>
        /// Tries to get the value stored in the input collection.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if a value was stored for this property, False otherwise.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static bool TryGetValue(this IInputCollection source, string name, out IRuntimeValue value)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // A present key returns the stored value, which may itself be a NullRuntimeValue.
            if (source.Contains(name))
            {
                value = source[name];
                return true;
            }

            // The out value is never null, so callers can convert it without a null check.
            value = NullRuntimeValue.Instance;
            return false;
        }

        /// <summary>
        /// Determines whether the collection contains any of the provided arguments.
        /// </summary>
        /// <returns>True if any of the properties are in the collection, false if none are in the collection.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static bool ContainsAny(this IInputCollection source, params string[] names)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // With an empty names array this returns false. A null names array throws.
            return names.Any(x => source.Names.Contains(x));
        }

        /// <summary>
        /// Determines whether the collection contains all the provided properties.
        /// </summary>
        /// <returns>True if all properties are in the collection, False if any are not in the collection.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static bool ContainsAll(this IInputCollection source, params string[] names)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // With an empty names array this returns true (vacuous truth).
            return names.All(x => source.Names.Contains(x));
        }
    }
}
