/*
 * Declares one parameterless Validate method that returns nothing.
 */
namespace Evmeto.IntegrationPack.Vmware.Vsphere.Config
{
    public interface IValidate
    {
        void Validate();
    }
}
