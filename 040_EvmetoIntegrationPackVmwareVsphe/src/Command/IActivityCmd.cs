using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Base activity command interface.
    /// </summary>
    public interface IActivityCmd
    {
        /// <summary>
        /// Activity name property for the Activity.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Design method called for the activity.
        /// </summary>
        /// <param name="ctx">IDesignContext for the activity.</param>
        void Design(IDesignContext ctx);

        /// <summary>
        /// Execute method called for the activity.
        /// </summary>
        /// <param name="ctx">IExecuteContext for the activity.</param>
        void Execute(IExecuteContext ctx);
    }
}
