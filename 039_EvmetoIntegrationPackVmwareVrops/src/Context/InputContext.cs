/*
 * Looks up activity inputs by name and returns a shared NullRuntimeValue for names that are
 * absent, so callers never receive null for them. It also carries the filter collection, which is
 * null when the context is built from inputs alone.
 */
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Context
{
    public class InputContext : IInputContext
    {
        private readonly IFilterCollection _activityFilters;
        private readonly IInputCollection _activityInputs;

        public InputContext(IInputCollection activityInputs, IFilterCollection activityFilters)
        {
            _activityInputs = activityInputs;
            _activityFilters = activityFilters;
        }

        public InputContext(IActivityRequest activityRequest) : this(activityRequest.Inputs, activityRequest.Filters)
        {
        }

        /// <summary>
        /// ActivityFilters is null for contexts built with this constructor.
        /// </summary>
        public InputContext(IInputCollection activityInputs) : this(activityInputs, null)
        {
        }

        public bool ContainsInput(string propertyName)
        {
            return _activityInputs.Contains(propertyName);
        }

        public IRuntimeValue this[string name] => GetInputValue(name);

        public IRuntimeValue GetInputValue(string name)
        {
            var inputValue = _activityInputs[name];
            if (!ContainsInput(name))
            {
                // Missing names yield the shared placeholder rather than null, so the indexer and
                // GetInputValue give the same answer for absent inputs.
                return NullRuntimeValue.Instance;
            }
            return inputValue;
        }

        public IFilterCollection ActivityFilters => _activityFilters;

        /// <summary>
        /// True when the input is absent, null or its text is ""; a value of spaces counts as
        /// present.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name))
            {
                return true;
            }

            var propVar = GetInputValue(name);
            return propVar == null || string.IsNullOrEmpty(propVar.AsString());
        }
    }
}
