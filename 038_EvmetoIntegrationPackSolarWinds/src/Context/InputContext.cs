/*
 * Wraps the platform's input and filter collections so that a missing input reads as the null
 * runtime value instead of failing, and so callers can ask whether an input is absent or blank.
 * The request constructor is used at run time. The inputs-only constructor leaves filters null, as
 * for redesign inputs at design time.
 */
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Context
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

        public InputContext(IActivityRequest activityRequest)
            : this(activityRequest.Inputs, activityRequest.Filters)
        {
        }

        public InputContext(IInputCollection activityInputs)
            : this(activityInputs, null)
        {
        }

        public bool ContainsInput(string propertyName)
        {
            return _activityInputs.Contains(propertyName);
        }

        public IRuntimeValue this[string name] => GetInputValue(name);

        public IRuntimeValue GetInputValue(string name)
        {
            return ContainsInput(name) ? _activityInputs[name] : NullRuntimeValue.Instance;
        }

        public IFilterCollection ActivityFilters => _activityFilters;

        /// <summary>
        /// Returns true for an absent input, a null value, or a value whose string is null or
        /// empty. A value made only of spaces counts as present.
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
