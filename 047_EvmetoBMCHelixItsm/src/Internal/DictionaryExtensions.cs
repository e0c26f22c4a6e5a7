/*
 * Adds a dictionary lookup that returns the value for a key, or throws an exception built by a
 * caller-supplied factory when the key is missing.
 */
using System;
using System.Collections.Generic;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    internal static class DictionaryExtensions
    {
        public static TValue GetValueOrThrow<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, Func<Exception> exceptionGenerator)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(exceptionGenerator, nameof(exceptionGenerator));

            if (!source.TryGetValue(key, out var result))
            {
                // The factory runs only on a miss, so building the exception costs nothing on a
                // hit.
                throw exceptionGenerator();
            }

            return result;
        }
    }
}
