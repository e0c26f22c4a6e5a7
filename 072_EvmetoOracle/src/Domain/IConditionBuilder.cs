/*
 * One comparison step of a fluent where clause. A builder obtained from Where(name) takes a value
 * and returns an IWhereClauseBuilder, whose And(name) yields the next condition builder, as in
 * Where("A").EqualTo(1).And("B").StartsWith("x").
 */
namespace Evmeto.Oracle.Domain
{
    public interface IConditionBuilder
    {
        IWhereClauseBuilder EqualTo(
            object value);

        IWhereClauseBuilder NotEqualTo(
            object value);

        IWhereClauseBuilder LessThan(
            object value);

        IWhereClauseBuilder LessThanOrEqualTo(
            object value);

        IWhereClauseBuilder GreaterThan(
            object value);

        IWhereClauseBuilder GreaterThanOrEqualTo(
            object value);

        /// <summary>
        /// Values are typed object, so any value is accepted at compile time.
        /// </summary>
        IWhereClauseBuilder Like(
            object value);

        IWhereClauseBuilder NotLike(
            object value);

        IWhereClauseBuilder ContainsLike(
            object value);

        IWhereClauseBuilder DoesNotContain(
            object value);

        IWhereClauseBuilder StartsWith(
            object value);

        IWhereClauseBuilder EndsWith(
            object value);
    }
}
