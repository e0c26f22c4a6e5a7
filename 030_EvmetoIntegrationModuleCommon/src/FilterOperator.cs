using System;

namespace Evmeto.IntegrationModule.Common
{
	/// <summary>
	/// The run-time twin of Evmeto.IntegrationModule.Discovery.FilterOperator. The designer writes
	/// the operator's name into the filter expression and FilterDescriptorParserBase reads it back by
	/// name, so both enums keep the same members and values.
	/// </summary>
	[Flags]
	public enum FilterOperator
	{
		EqualTo = 0x0002,
		NotEqualTo = 0x0004,

		LessThan = 0x0008,
		LessThanOrEqualTo = 0x0010,
		GreaterThan = 0x0020,
		GreaterThanOrEqualTo = 0x0040,

		Before = 0x0080,
		After = 0x0100,

		Matches = 0x0200,
		DoesNotMatch = 0x0400,

		StartsWith = 0x0800,
		EndsWith = 0x1000,
		Contains = 0x2000,
		DoesNotContain = 0x4000,

		IsEmpty = 0x8000,
		IsNotEmpty = 0x10000,

		IsNull = 0x020000,
		IsNotNull = 0x040000,

		Like = 0x080000,
		NotLike = 0x100000,

		IsOneOf = 0x200000,
		IsNotOneOf = 0x400000,

		DoesNotStartWith = 0x800000,
		DoesNotEndWith = 0x1000000,

		// Orchestrator filter relations with no operator of their own above.
		Changes = 0x2000000,
		Increases = 0x4000000,
		IsFalse = 0x8000000,

		Default = EqualTo | NotEqualTo,
		String = EqualTo | NotEqualTo | StartsWith | EndsWith | Contains | DoesNotContain | Matches
			| DoesNotMatch,
		Numeric = EqualTo | NotEqualTo | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo,

		DateTime = Before | After,
	}
}
