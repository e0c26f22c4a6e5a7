/*
 * Sequence helpers: ForEach runs an action on each item in order, and Distinct lazily yields items
 * whose key has not appeared before.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class EnumerableExtensions
	{
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			if (action == null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			foreach (T item in source)
			{
				action(item);
			}
		}

		/// <summary>
		/// The items in order, keeping the first of those with the same key.
		/// </summary>
		public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
		{
			var seen = new HashSet<TKey>();
			foreach (T item in source)
			{
				// Add returns false for a key already in the set, so keys 1, 2, 1 let through only
				// the first two items.
				if (seen.Add(keySelector(item)))
				{
					yield return item;
				}
			}
		}
	}
}
