using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// Lets a foreach over a dictionary split each entry as var (key, value) on this framework.
		/// </summary>
		public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> source, out TKey key, out TValue value)
		{
			key = source.Key;
			value = source.Value;
		}

		/// <summary>
		/// Returns the value stored under the key, or default(TValue) when the key is absent.
		/// </summary>
		public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key)
		{
			return source.GetValueOrDefault(key, default(TValue));
		}

		public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, TValue defaultValue)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return source.TryGetValue(key, out TValue value) ? value : defaultValue;
		}
	}
}
