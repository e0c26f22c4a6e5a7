/*
 * Read access to an activity's inputs by name, through either the indexer or GetInputValue. It
 * also gives the configured filters and checks for whether a named input is present or empty.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Context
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
