/*
 * Wraps an activity's input and filter collections for the execute context. It answers presence
 * checks and returns a null runtime value for absent inputs.
 */
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Context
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

        public InputContext(IActivityRequest activityRequest):this(activityRequest.Inputs, activityRequest.Filters)
        {
            
        }

        /// <summary>
        /// Leaves the filter collection null, so ActivityFilters returns null for contexts built
        /// this way.
        /// </summary>
        public InputContext(IInputCollection activityInputs)
            : this(activityInputs, null)
        {
            
        }

        public bool ContainsInput(string propertyName)
        {
            return _activityInputs.Contains(propertyName);
        }

        public IRuntimeValue this[string name]
        {
            get { return GetInputValue(name); }
        }

        public IRuntimeValue GetInputValue(string name)
        {
            // The collection is indexed before the presence check. For an absent name the result
            // is discarded and NullRuntimeValue.Instance is returned.
            var value = _activityInputs[name];

            return ContainsInput(name) ? value : NullRuntimeValue.Instance;
        }

        public IFilterCollection ActivityFilters
        {
            get { return _activityFilters; }
        }

        /// <summary>
        /// True when the input is absent, when its value is null, or when its string form is null
        /// or empty.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name))
            {
                return true;
            }

            var value = GetInputValue(name);

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            return value == null || string.IsNullOrEmpty(value.AsString());
        }
    }
}
