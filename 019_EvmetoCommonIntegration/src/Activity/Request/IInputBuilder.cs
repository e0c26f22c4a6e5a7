/*
 * Sets an input to a value or leaves it unset, returning a covariant TReturn.
 */
namespace Evmeto.Common.Integration.Activity.Request
{
    public interface IInputBuilder<out TReturn>
    {
        TReturn SetTo(object value);
        TReturn NotSet();
    }
}
