/*
 * A where clause with its command text and And(name) to start the next condition.
 */
namespace Evmeto.Oracle.Domain
{
    public interface IWhereClauseBuilder
    {
        string CommandText { get; }

        IConditionBuilder And(
            string name);
    }
}
