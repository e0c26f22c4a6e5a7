/*
 * Builder steps for input bindings: To takes a display name and returns either a direct or an
 * indirect binding. IInputBinder accepts either kind through the overloaded AddAdRequestInput.
 */
namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public interface IDirectInputBuilder
    {
        DirectInputBinding To(string displayName);
    }
    
    public interface IIndirectInputBuilder
    {
        IndirectInputBinding To(string displayName);
    }
    
    public interface IInputBinder
    {
        void AddAdRequestInput(DirectInputBinding binding);
        void AddAdRequestInput(IndirectInputBinding binding);
    }
}
