/*
 * Filter comparison operators as bit flags, so a whole set of allowed operators fits in one value.
 * Each single operator is its own power of two, starting at 0x0002, and no member has the value
 * zero or 0x0001.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System;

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

        /// <summary>
        /// Composite sets built by OR. String covers the equality, prefix, suffix, contains and
        /// match tests, but not Like, IsOneOf or the empty and null checks.
        /// </summary>
        Default = EqualTo | NotEqualTo,
        String = EqualTo | NotEqualTo | StartsWith | EndsWith | Contains | DoesNotContain | Matches
            | DoesNotMatch,
        Numeric
            = EqualTo | NotEqualTo | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo,

        DateTime = Before | After,
    }
}
