using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
{
    /// <summary>
    /// Shared input access for design and execute time; every name is a Display label.
    /// </summary>
    public interface IInputContext
    {
        bool ContainsInput(string name);
        T GetInputValue<T>(string name);
        object GetInputValue(string name, System.Type type);
        /// <summary>
        /// Lets callers test for an absent or unconvertible input without an exception.
        /// </summary>
        bool TryGetInputValue<T>(string name, out T result);
        IRuntimeValue GetInputValue(string name);
        IRuntimeValue this[string name] { get; }
        /// <summary>
        /// Treats both a missing input and an empty value as empty, so optional fields can be
        /// skipped.
        /// </summary>
        bool IsNullOrEmpty(string name);
        IFilterCollection ActivityFilters { get; }
    }
}
