/*
 * Read access to activity inputs by name and to the configured filters. The indexer and
 * GetInputValue both return an IRuntimeValue.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public interface IInputContext
    {
        IRuntimeValue this[string name] { get; }
        IFilterCollection ActivityFilters { get; }

        bool ContainsInput(string name);
        IRuntimeValue GetInputValue(string name);
        bool IsNullOrEmpty(string name);
    }
}
