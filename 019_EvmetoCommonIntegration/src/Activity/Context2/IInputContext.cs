/*
 * Read-only access to named runtime inputs and the filter collection, with existence and
 * null-or-empty checks by name.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public interface IInputContext
    {
        IRuntimeValue this[string name] { get; }
        IFilterCollection ActivityFilters { get; }

        bool ContainsInput(string name);
        IRuntimeValue GetInputValue(string name);
        bool IsNullOrEmpty(string name);
    }
}
