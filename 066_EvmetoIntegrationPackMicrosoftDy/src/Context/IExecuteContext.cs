using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    /// <summary>
    /// Run-time view of inputs, services and the response.
    /// </summary>
    public interface IExecuteContext : IExecuteContextBase, IInputContext
    {
        IDynamicsService Service { get; }

        /// <summary>
        /// Present only at run time; the design context has no equivalent.
        /// </summary>
        IRequestService RequestService { get; }

        /// <summary>
        /// This method is only called from the Execute section of the extension. It will uses the displayName to return a IEntityInfo object, built from the metadata caches of this platform
        /// </summary>
        IEntityInfo EntityDetails(string displayName);
    }
}
