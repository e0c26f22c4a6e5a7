using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Represents a helper class that offers Linq extensions not available in this
    /// version of the .NET framework.
    /// </summary>
    public static class EnumerableExtensions
    {
        #region Extensions

        /// <summary>
        /// Returns all the distinct elements of the given source, where distinctless
        /// is determined via a key selector.
        /// </summary>
        /// <typeparam name="TSource">
        /// The type of source.
        /// </typeparam>
        /// <typeparam name="TKey">
        /// The element type.
        /// </typeparam>
        /// <param name="source">
        /// The source sequence.
        /// </param>
        /// <param name="keySelector">
        /// The key selector.
        /// </param>
        /// <returns>
        /// An <see cref="IEnumerable{T}"/> of distinct elements
        /// </returns>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
            this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector)
        {
            // Keeps the first element of each key in source order. GroupBy is deferred, but it
            // reads the whole source on first enumeration. For example, keying by length over
            // ["a","bb","c"] gives ["a","bb"].
            return Ensure.Any.IsNotNull(source, nameof(source)).GroupBy(keySelector).Select(x => x.First());
        }

        /// <summary>
        /// Returns all the distinct elements of the given source, where distinctless
        /// is determined via a key selector.
        /// </summary>
        /// <typeparam name="TSource">
        /// The type of source.
        /// </typeparam>
        /// <typeparam name="TKey">
        /// The element type.
        /// </typeparam>
        /// <param name="source">
        /// The source sequence.
        /// </param>
        /// <param name="keySelector">
        /// The key selector.
        /// </param>
        /// <param name="comparer">
        /// The compare whose interface to use for the key type.
        /// </param>
        /// <returns>
        /// An <see cref="IEnumerable{T}"/> of distinct elements
        /// </returns>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
            this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            IEqualityComparer<TKey> comparer)
        {
            // Same as the overload above, but keys are compared with the given comparer.
            return Ensure.Any.IsNotNull(source, nameof(source)).GroupBy(keySelector, comparer).Select(x => x.First());
        }

        /// <summary>
        /// Indicates whether the <paramref name="source"/> sequence is <c>null</c> or empty.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the source sequence's items.
        /// </typeparam>
        /// <param name="source">
        /// The sequence to evaluate.
        /// </param>
        /// <returns>
        /// <c>true</c> when the sequence is <c>null</c> or empty, <c>false</c> if
        /// otherwise.
        /// </returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // Any() stops after the first element, so an infinite or lazy sequence costs only one
            // step, although a deferred query may still run side effects.
            return source == null || !source.Any();
        }

        /// <summary>
        /// Indicates whether the <paramref name="source"/> sequence is empty.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the source sequence's items.
        /// </typeparam>
        /// <param name="source">
        /// The sequence to evaluate.
        /// </param>
        /// <returns>
        /// <c>true</c> when the sequence has no items, <c>false</c> if
        /// otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="source"/> is <c>null</c>.
        /// </exception>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            // Unlike IsNullOrEmpty, a null source throws here instead of returning true.
            return !Ensure.Any.IsNotNull(source, nameof(source)).Any();
        }

        #endregion
    }
}
