/*
 * Read access to an activity's inputs by name, through the indexer or GetInputValue, plus the
 * activity filters and checks for whether an input is present or empty.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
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
