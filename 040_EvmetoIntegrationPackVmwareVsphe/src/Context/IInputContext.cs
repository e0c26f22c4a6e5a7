using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    /// <summary>
    /// Interface for an Input Context.
    /// </summary>
    public interface IInputContext
    {
        /// <summary>
        /// Indexing property for IRuntimeValue.
        /// </summary>
        /// <param name="name">Name of the IRuntimeValue.</param>
        /// <returns>IRuntimeValue instance.</returns>
        IRuntimeValue this[string name] { get; }

        /// <summary>
        /// Property for the Activity Filters.
        /// </summary>
        IFilterCollection ActivityFilters { get; }

        /// <summary>
        /// Method to check input containment.
        /// </summary>
        /// <param name="name">Name of the input.</param>
        /// <returns> True if the input is found. </returns>
        bool ContainsInput(string name);

        /// <summary>
        /// Method to get an input value.
        /// </summary>
        /// <param name="name">Name of the input.</param>
        /// <returns>IRuntimeValue instance.</returns>
        IRuntimeValue GetInputValue(string name);

        /// <summary>
        /// Methodo to check existence in the input.
        /// </summary>
        /// <param name="name">Name of the input.</param>
        /// <returns> True if input is null or empty else False. </returns>
        bool IsNullOrEmpty(string name);
    }
}
