using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    /// <summary>
    /// Interface for PowerCLI Common Design Context.
    /// </summary>
    public interface IDesignContextPowerCli : IDesignContextBase
    {
        /// <summary>
        /// Interface for IpConfig.
        /// </summary>
        IpConfig IpConfig { get; }
    }
}
