using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    /// <summary>
    /// Interface for Base Execution Context.
    /// </summary>
    public interface IExecuteContextBase : IInputContext
    {
        /// <summary>
        /// Property for the Activity Response.
        /// </summary>
        IActivityResponse ActivityResponse { get; }

        /// <summary>
        /// Property for the Logger.
        /// </summary>
        ILogger Logger { get; }
    }
}
