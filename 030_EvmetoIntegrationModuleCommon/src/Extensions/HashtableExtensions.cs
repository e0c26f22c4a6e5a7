using System;
using System.Collections;
using System.Collections.Generic;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class HashtableExtensions
	{
		/// <summary>
		/// Copies a PowerShell hashtable into a typed dictionary; keys and values must be of the
		/// requested types, or InvalidCastException is thrown. Keys that collide under the comparer
		/// throw ArgumentException.
		/// </summary>
		public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this Hashtable source, IEqualityComparer<TKey> comparer = null)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			var result = new Dictionary<TKey, TValue>(comparer);
			foreach (DictionaryEntry entry in source)
			{
				result.Add((TKey)entry.Key, (TValue)entry.Value);
			}

			return result;
		}
	}
}
