using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class DictionaryExtensions
	{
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
