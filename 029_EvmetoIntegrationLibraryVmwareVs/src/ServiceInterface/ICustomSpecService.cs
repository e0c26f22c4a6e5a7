using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    /// <summary>
    /// Gives access to customization specifications.
    /// </summary>
    public interface ICustomSpecService
    {
        /// <summary>
        /// Gets host custom specifications.
        /// </summary>
        /// <returns>All host custom specifications.</returns>
        IEnumerable<string> GetCustomSpecs();
    }
}
