/*
 * Finishes Update's Set(name) with To(value), returning the update builder.
 */
namespace Evmeto.Oracle.Domain
{
    public interface ISetBuilder
    {
        IUpdateCommandBuilder To(
            object value);
    }
}
