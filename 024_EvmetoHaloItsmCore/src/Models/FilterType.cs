/*
 * Comparison operators for search filters, each pinned to an explicit number; no member has the
 * value 6.
 */
namespace Evmeto.HaloItsm.Core.Models
{
    public enum FilterType
    {
        In = 0,
        NotIn = 1,
        EqualTo = 2,
        NotEqualTo = 3,
        Like = 4,
        NotLike = 5,
        GreaterThan = 7,
        GreaterThanOrEqualTo = 8,
        LessThan = 9,
        LessThanOrEqualTo = 10,
    }
}
