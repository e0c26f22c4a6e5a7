using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Provides extensions to Linq two help convert enumerations into 
    /// dictionaries that may contain duplicate keys.
    /// </summary>
    public static class DictionaryEx
    {
        #region Extensions

        /// <summary>
        /// Creates a <see cref="Dictionary{TKey,TValue}"/> from an <see cref="IEnumerable{T}"/> using
        /// a predefined key selector, value selector and duplicate selector.
        /// </summary>
        /// <typeparam name="TSource">
        /// The type of the source sequence.
        /// </typeparam>
        /// <typeparam name="TKey">
        /// The type of the resulting dictionary's key.
        /// </typeparam>
        /// <typeparam name="TElement">
        /// The type of the resulting dictionary's value.
        /// </typeparam>
        /// <param name="source">
        /// The source sequence.
        /// </param>
        /// <param name="keySelector">
        /// A function used to extract a key from an element of the source sequence.
        /// </param>
        /// <param name="elementSelector">
        /// A function used to extract a value from an element of the source sequence.
        /// </param>
        /// <param name="duplicateSelector">
        /// A function used to select a value when multiple elements have the
        /// same key.
        /// </param>
        /// <returns>
        /// A <see cref="Dictionary{TKey,TValue}"/> holding keys extracted using 
        /// <paramref name="keySelector"/>, values extracted with <paramref name="elementSelector"/> and,
        /// when duplicate keys are encountered, values evaluated using <paramref name="duplicateSelector"/>.
        /// </returns>
        public static Dictionary<TKey, TElement> SafeToDictionary<TSource, TKey, TElement>(
            this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            Func<TSource, TElement> elementSelector,
            Func<IEnumerable<TElement>, TElement> duplicateSelector)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // Every key is grouped before the dictionary is built, so ToDictionary cannot hit a
            // duplicate key. For each key, duplicateSelector gets all values in source order, even
            // when there is only one. Null keys are not allowed, and the whole sequence is
            // enumerated at once.
            return source.GroupBy(keySelector, elementSelector).ToDictionary(
                g => g.Key,
                g => duplicateSelector(g));
        }

        /// <summary>
        /// Creates a <see cref="Dictionary{TKey,TValue}"/> from an <see cref="IEnumerable{T}"/> using
        /// a predefined key selector and value selector with a custom comparer for the typed keys.
        /// When duplicate keys are encountered, the first value is kept.
        /// </summary>
        /// <typeparam name="TSource">
        /// The type of the source sequence.
        /// </typeparam>
        /// <typeparam name="TKey">
        /// The type of the resulting dictionary's key.
        /// </typeparam>
        /// <typeparam name="TElement">
        /// The type of the resulting dictionary's value.
        /// </typeparam>
        /// <param name="source">
        /// The source sequence.
        /// </param>
        /// <param name="keySelector">
        /// A function used to extract a key from an element of the source sequence.
        /// </param>
        /// <param name="elementSelector">
        /// A function used to extract a value from an element of the source sequence.
        /// </param>
        /// <param name="comparer">
        /// An <see cref="IEqualityComparer{T}"/> to compare keys.
        /// </param>
        /// <returns>
        /// A <see cref="Dictionary{TKey,TValue}"/> holding keys extracted using <paramref name="keySelector"/>
        /// and values extracted with <paramref name="elementSelector"/>.
        /// </returns>
        public static Dictionary<TKey, TElement> SafeToDictionary<TSource, TKey, TElement>(
            this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            Func<TSource, TElement> elementSelector,
            IEqualityComparer<TKey> comparer)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // This overload keeps the first value in source order for each key. For example,
            // [(a,1),(A,2)] with an OrdinalIgnoreCase comparer gives {a:1}. The returned dictionary
            // uses the same comparer, so lookups match the grouping.
            return source.GroupBy(keySelector, elementSelector, comparer).ToDictionary(
                g => g.Key,
                g => g.First(),
                comparer);
        }

        /// <summary>
        /// Creates a <see cref="Dictionary{TKey,TValue}"/> from an <see cref="IEnumerable{T}"/> using
        /// a predefined key selector, value selector and duplicate selector with a
        /// custom comparer for the typed keys.
        /// </summary>
        /// <typeparam name="TSource">
        /// The type of the source sequence.
        /// </typeparam>
        /// <typeparam name="TKey">
        /// The type of the resulting dictionary's key.
        /// </typeparam>
        /// <typeparam name="TElement">
        /// The type of the resulting dictionary's value.
        /// </typeparam>
        /// <param name="source">
        /// The source sequence.
        /// </param>
        /// <param name="keySelector">
        /// A function used to extract a key from an element of the source sequence.
        /// </param>
        /// <param name="elementSelector">
        /// A function used to extract a value from an element of the source sequence.
        /// </param>
        /// <param name="duplicateSelector">
        /// A function used to select a value when multiple elements have the
        /// same key.
        /// </param>
        /// <param name="comparer">
        /// An <see cref="IEqualityComparer{T}"/> to compare keys.
        /// </param>
        /// <returns>
        /// A <see cref="Dictionary{TKey,TValue}"/> holding keys extracted using <paramref name="keySelector"/>,
        /// values extracted with <paramref name="elementSelector"/> and, when duplicate keys are encountered,
        /// values evaluated using <paramref name="duplicateSelector"/>.
        /// </returns>
        public static Dictionary<TKey, TElement> SafeToDictionary<TSource, TKey, TElement>(
            this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            Func<TSource, TElement> elementSelector,
            Func<IEnumerable<TElement>, TElement> duplicateSelector,
            IEqualityComparer<TKey> comparer)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // This is the same as the first overload, except that keys are grouped with the
            // comparer. The returned dictionary uses the same comparer, so lookups match the
            // grouping.
            return source.GroupBy(keySelector, elementSelector, comparer).ToDictionary(
                g => g.Key,
                g => duplicateSelector(g),
                comparer);
        }

        #endregion
    }
}
