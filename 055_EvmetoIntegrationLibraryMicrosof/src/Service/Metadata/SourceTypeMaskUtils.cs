/*
 * Decides sortability from an attribute's source type mask: only a non-null mask with no Related,
 * Logical, Calculated, Rollup or Invalid bit passes.
 */
using System;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
	public class SourceTypeMaskUtils
	{
		/// <summary>
		/// Combination of flag value.
		/// </summary>
		[Flags]
		public enum Flags
		{
			Undefined = 0,
			Simple = 1,
			Related = 2,
			Logical = 4,
			Calculated = 8,
			Rollup = 16,
			Invalid = 32
		}

		private const Flags NotSortable = Flags.Related | Flags.Logical | Flags.Calculated | Flags.Rollup | Flags.Invalid;

		public static bool IsSortable(int? sourceTypeMask)
		{
			// For example, 0 or 1 is sortable, while 3 and null are not; bits above 32 are
			// ignored.
			return sourceTypeMask.HasValue && (sourceTypeMask.Value & (int)NotSortable) == 0;
		}
	}
}
