using System;
using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Internal
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// A dictionary of the items by key, where a repeated key keeps its first item.
        /// </summary>
        public static IDictionary<TKey, TValue> ToDictionarySafe<TSource, TKey, TValue>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
        {
            var result = new Dictionary<TKey, TValue>();
            foreach (var item in source)
            {
                var key = keySelector(item);
                if (!result.ContainsKey(key))
                    result.Add(key, valueSelector(item));
            }

            return result;
        }
    }
}
