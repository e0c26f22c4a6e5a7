/*
 * Finishes Insert's Set(name) with To(value), returning the insert builder.
 */
namespace Evmeto.Oracle.Domain
{
    public interface IValuesBuilder
    {
        IInsertCommandBuilder To(
            object value);
    }
}
