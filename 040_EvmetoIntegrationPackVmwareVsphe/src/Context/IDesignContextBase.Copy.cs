using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    /// <summary>
    /// Interface for Design Context.
    /// </summary>
    public interface IDesignContextBase : IInputContext
    {
        /// <summary>
        /// Perform Design Input designer functionality.
        /// </summary>
        /// <param name="name">Name of the input.</param>
        /// <returns>DesignInput instance.</returns>
        DesignContextBase.InputDesigner DesignInput(string name);

        /// <summary>
        /// Perform Design Output designer functionality.
        /// </summary>
        /// <param name="name">Name of the output.</param>
        /// <returns>DesignOutput instance.</returns>
        DesignContextBase.OutputDesigner DesignOutput(string name);

        /// <summary>
        /// Perform Filter designer functionality
        /// </summary>
        /// <param name="name">Name of the Filter.</param>
        /// <returns>Activity Filter instance.</returns>
        IActivityFilter DesignFilter(string name);

        /// <summary>
        /// Perform function to design correlated outputs
        /// </summary>
        /// <param name="type">Activity type to determine output references</param>
        void DesignCorrelatedOutputs(System.Type type);
    }
}
