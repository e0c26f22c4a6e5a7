/*
 * Reads an activity's inputs by name, through the indexer or GetInputValue, and exposes its filter
 * collection.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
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
