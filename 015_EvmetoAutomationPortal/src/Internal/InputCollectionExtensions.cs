using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    internal static class InputCollectionExtensions
    {
        /// <summary>
        /// The named input as T; the default when it is missing or empty.
        /// </summary>
        public static T GetValueOrDefault<T>(this IInputCollection inputs, string name, T defaultValue = default)
        {
            if (inputs == null || !inputs.Contains(name) || string.IsNullOrEmpty(inputs[name].AsString()))
                return defaultValue;
            return inputs[name].As<T>();
        }
    }
}
