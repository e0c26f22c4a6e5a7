/*
 * A built command exposing its text and a typed Execute result.
 */
namespace Evmeto.Oracle.Domain
{
    public interface IDatabaseCommand<out TResult>
    {
        string CommandText { get; }

        TResult Execute();
    }
}
