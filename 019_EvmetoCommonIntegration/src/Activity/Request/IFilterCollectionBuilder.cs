/*
 * Builds a filter collection from one relation and value. Each method picks the relation;
 * comparisons take any object and text relations take a string. The result is an
 * IFilterCollection, not a builder that chains further.
 */
namespace Evmeto.Common.Integration.Activity.Request
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public interface IFilterCollectionBuilder
    {
        IFilterCollection EqualTo(object value);
        IFilterCollection NotEqualTo(object value);
        IFilterCollection GreaterThan(object value);
        IFilterCollection GreaterThanOrEqualTo(object value);
        IFilterCollection LessThan(object value);
        IFilterCollection LessThanOrEqualTo(object value);

        IFilterCollection Contains(string value);
        IFilterCollection DoesNotContain(string value);
        IFilterCollection Matches(string value);
        IFilterCollection DoesNotMatch(string value);
        IFilterCollection StartsWith(string value);
        IFilterCollection EndsWith(string value);
    }
}
