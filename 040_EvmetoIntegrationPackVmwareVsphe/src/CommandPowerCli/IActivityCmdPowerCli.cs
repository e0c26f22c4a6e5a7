using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    /// <summary>
    /// Base activity command interface for PowerCLI common.
    /// </summary>
    public interface IActivityCmdPowerCli
    {
        /// <summary>
        /// Activity name property for the PowerCLI common activity.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Design method called for the activity.
        /// </summary>
        /// <param name="ctx">IDesignContextPowerCli for the activity.</param>
        void Design(IDesignContextPowerCli ctx);

        /// <summary>
        /// Execute method called for the activity.
        /// </summary>
        /// <param name="ctx">IExecuteContextPowerCli for the activity.</param>
        void Execute(IExecuteContextPowerCli ctx);
    }
}
