/*
 * Fluent contract with one method per filter relation. Comparisons take any object, text relations
 * take a string, and each returns TReturn; because TReturn is covariant, a builder returning a
 * derived type can be used where one returning its base type is expected.
 */
namespace Evmeto.Common.Integration.Activity.Request
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public interface IFilterBuilder<out TReturn>
    {
        TReturn EqualTo(object value);
        TReturn NotEqualTo(object value);
        TReturn GreaterThan(object value);
        TReturn GreaterThanOrEqualTo(object value);
        TReturn LessThan(object value);
        TReturn LessThanOrEqualTo(object value);
        TReturn Matches(string value);
        TReturn DoesNotMatch(string value);

        TReturn Contains(string value);
        TReturn DoesNotContain(string value);
        TReturn StartsWith(string value);
        TReturn EndsWith(string value);
    }
}
