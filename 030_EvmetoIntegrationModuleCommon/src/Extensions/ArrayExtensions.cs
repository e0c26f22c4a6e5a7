using System;

namespace Evmeto.IntegrationModule.Common.Extensions
{
	public static class ArrayExtensions
	{
		/// <summary>
		/// Returns true if and only if the array is empty.
		/// </summary>
		public static bool IsEmpty(this Array source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			// Length counts every element across all dimensions, so a zero-length dimension makes
			// the whole array empty.
			return source.Length <= 0;
		}

		/// <summary>
		/// Returns true if and only if the array is null or empty.
		/// </summary>
		public static bool IsNullOrEmpty(this Array source)
		{
			return source == null || source.Length <= 0;
		}

		/// <summary>
		/// Indicates whether the specified array index is valid for an array.
		/// </summary>
		public static bool WithinIndex(this Array source, int index, int dimension = 0)
		{
			// Uses the array's own bounds, so non-zero lower bounds work. A dimension outside Rank
			// throws IndexOutOfRangeException.
			return
					source != null
					&& index >= source.GetLowerBound(dimension)
					&& index <= source.GetUpperBound(dimension)
				;
		}
	}
}
