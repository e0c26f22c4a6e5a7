using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    /// <summary>
    /// Interface for PowerCLI Common Execution Context.
    /// </summary>
    public interface IExecuteContextPowerCli : IExecuteContextBase
    {
        /// <summary>
        /// Property for the PowerShell Gateway.
        /// </summary>
        IPsGateway PsGateway { get; }

        /// <summary>
        /// Property for the IpConfig.
        /// </summary>
        IpConfig IpConfig { get; }

        /// <summary>
        /// Property for the VsphereConnectionInfo.
        /// </summary>
        VsphereConnectionInfo VsphereConnectionInfo { get; set; }

        /// <summary>
        /// Property for the VropsConnection.
        /// </summary>
        VropsConnectionInfo VropsConnectionInfo { get; set; }
    }
}
