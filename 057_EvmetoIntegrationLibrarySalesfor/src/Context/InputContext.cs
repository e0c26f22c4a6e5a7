/*
 * Wraps the platform input collection, and optionally the filter collection, of an activity
 * request, so that commands can read inputs by name and check whether one was supplied. Filters
 * are only passed through, and the inputs-only constructor leaves ActivityFilters null.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    using Evmeto.Common.Integration.Activity.Null;
    using Microsoft.SystemCenter.Orchestrator.Integration;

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
            // An absent input reads as the null-object value; the collection is not asked for it.
            if (!ContainsInput(name))
            {
                return NullRuntimeValue.Instance;
            }

            return _activityInputs[name];
        }

        public IFilterCollection ActivityFilters => _activityFilters;

        /// <summary>
        /// Returns true for an absent input, a null value, or a value whose text is empty, so
        /// ValidateRequiredInput treats all three as missing.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name))
            {
                return true;
            }

            var rtv = GetInputValue(name);

            return rtv == null || string.IsNullOrEmpty(rtv.AsString());
        }
    }
}
