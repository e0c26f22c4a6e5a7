using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// Adds elements of the specified collection to the end of the <see cref="ICollection{T}" />.
		/// </summary>
		/// <typeparam name="TValue">The type of value to add.</typeparam>
		/// <param name="collection">The <see cref="ICollection{TValue}" /> to insert the specified values into.</param>
		/// <param name="values">The values to add.</param>
		public static void AddRange<TValue>(this ICollection<TValue> collection, IEnumerable<TValue> values)
		{
			// The collection is required, but a null values sequence is a no-op.
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			if (values == null)
			{
				return;
			}

			foreach (TValue value in values)
			{
				collection.Add(value);
			}
		}

		/// <summary>
		/// Adds a value to the <see cref="ICollection{TValue}" /> only if the value does not already exist.
		/// </summary>
		/// <typeparam name="TValue">The type of value to add.</typeparam>
		/// <param name="collection">The <see cref="ICollection{TValue}" /> to add the values to.</param>
		/// <param name="value">The value to add to the collection.</param>
		/// <returns>true if the value was added.</returns>
		public static bool AddUnique<TValue>(this ICollection<TValue> collection, TValue value)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// Uses the collection's own Contains and its equality, e.g. a HashSet's comparer.
			if (collection.Contains(value))
			{
				return false;
			}

			collection.Add(value);
			return true;
		}

		/// <summary>
		/// Adds a value to the <see cref="ICollection{TValue}" /> only if the value does not already exist.
		/// </summary>
		/// <typeparam name="TValue">The type of value to add.</typeparam>
		/// <param name="collection">The <see cref="ICollection{TValue}" /> to add the values to.</param>
		/// <param name="value">The value to add to the collection.</param>
		/// <param name="comparer">The comparer to use.</param>
		/// <returns>true if the value was added.</returns>
		public static bool AddUnique<TValue>(this ICollection<TValue> collection, TValue value, IEqualityComparer<TValue> comparer)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// Enumerable.Contains with the comparer decides membership; a null comparer means
			// default equality.
			if (collection.Contains(value, comparer))
			{
				return false;
			}

			collection.Add(value);
			return true;
		}

		/// <summary>
		/// Adds the specified values to the <see cref="ICollection{TValue}" /> only if the value does not already exist.
		/// </summary>
		/// <typeparam name="TValue">The type of value to add.</typeparam>
		/// <param name="collection">The <see cref="ICollection{TValue}" /> to insert the values into.</param>
		/// <param name="values">The values to add to the collection.</param>
		/// <returns>The number of values added.</returns>
		public static int AddRangeUnique<TValue>(this ICollection<TValue> collection, IEnumerable<TValue> values)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// Count forces the lazy Select, so values are added in order. A value repeated within
			// values is added once, because each check sees the earlier additions. Adding [1, 2,
			// 2] to [1] returns 1.
			return values.Select(x => AddUnique(collection, x)).Count(x => x);
		}

		/// <summary>
		/// Removes all the elements that match the predicate from the <see cref="ICollection{TValue}" />.
		/// </summary>
		/// <typeparam name="TValue">The type of value to remove.</typeparam>
		/// <param name="collection">The <see cref="ICollection{TValue}" /> to remove values from.</param>
		/// <param name="predicate">The predicate used to match items to remove.</param>
		public static void RemoveAll<TValue>(this ICollection<TValue> collection, Predicate<TValue> predicate)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// Matches are copied to a list first so the collection is not changed while it is
			// being enumerated. Each match then removes one equal element.
			collection.Where(x => predicate(x)).ToList().ForEach( x => collection.Remove(x) );
		}
	}
}
