/*
 * Fluent step whose To(name) completes an output binding.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public interface IOutputBindingBuilder
    {
        OutputBinding To(string name);
    }
}
