using System;
using System.Collections;
using System.Collections.Generic;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class ComparableExtensions
	{
		/// <summary>
		/// Indicates whether the value is between the specified lower and upper bounds, inclusively.
		/// </summary>
		public static bool IsBetween<T>(this T value, T minValue, T maxValue)
			where T : IComparable<T>
		{
			return IsBetween(value, minValue, maxValue, null);
		}

		/// <summary>
		/// Indicates whether the value is between the specified lower and upper bounds, inclusively.
		/// </summary>
		public static bool IsBetween<T>(this T value, T minValue, T maxValue, IComparer<T> comparer)
			where T : IComparable<T>
		{
			// A null comparer means Comparer<T>.Default.
			comparer = comparer ?? Comparer<T>.Default;

			// The bounds may come in either order; 5.IsBetween(10, 1) is true.
			int comp = comparer.Compare(minValue, maxValue);
			if (comp < 0)
			{
				return comparer.Compare(value, minValue) >= 0 && comparer.Compare(value, maxValue) <= 0;
			}

			if (comp == 0)
			{
				// Equal bounds accept only that exact value.
				return comparer.Compare(value, minValue) == 0;
			}

			return comparer.Compare(value, maxValue) >= 0 && comparer.Compare(value, minValue) <= 0;
		}

		/// <summary>
		/// Reverses the natural order by comparing y with x.
		/// </summary>
		public class DescendingComparer<T> : IComparer<T> where T : IComparable<T>
		{
			public int Compare(T x, T y)
			{
				return y.CompareTo(x);
			}
		}

		/// <summary>
		/// Keeps the natural order of CompareTo.
		/// </summary>
		public class AscendingComparer<T> : IComparer<T> where T : IComparable<T>
		{
			public int Compare(T x, T y)
			{
				return x.CompareTo(y);
			}
		}
	}
}
