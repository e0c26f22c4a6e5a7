/*
 * Read access to the activity's current inputs and filters. The relationship designer checks
 * ContainsInput before using the indexer.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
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
