/*
 * Declares one method per comparison on a filter target, each taking any object value; unlike
 * FilterType it offers no In or NotIn.
 */
namespace Evmeto.HaloItsm.Core.Models
{
    public interface IAdvancedSearchFilterBuilder
    {
        void EqualTo(object value);
        void NotEqualTo(object value);
        void Like(object value);
        void NotLike(object value);
        void GreaterThan(object value);
        void GreaterThanOrEqual(object value);
        void LessThan(object value);
        void LessThanOrEqual(object value);
    }
}
