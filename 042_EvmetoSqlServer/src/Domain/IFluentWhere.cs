/*
 * Completes one condition; each method returns T so the chain continues.
 */
namespace Evmeto.SqlServer.Domain
{
    public interface IFluentWhere<out T>
    {
        T EqualTo(object value);
        T DoesNotContain(object value);
    }
}
