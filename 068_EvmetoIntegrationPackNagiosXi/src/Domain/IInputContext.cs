/*
 * Read access to an activity's inputs by name, plus its filter collection. ContainsInput and
 * IsNullOrEmpty let callers test an input before reading it.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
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
