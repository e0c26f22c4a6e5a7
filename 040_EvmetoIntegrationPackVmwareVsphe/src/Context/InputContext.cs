/*
 * Adapts Orchestrator input and filter collections to IInputContext. An input that is absent reads
 * as NullRuntimeValue.Instance and counts as empty.
 */
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public class InputContext : IInputContext
    {
        private readonly IInputCollection _activityInputs;
        private readonly IFilterCollection _activityFilters;

        public InputContext(IInputCollection activityInputs, IFilterCollection activityFilters)
        {
            _activityInputs = activityInputs;
            _activityFilters = activityFilters;
        }

        public InputContext(IActivityRequest activityRequest) : this(activityRequest.Inputs, activityRequest.Filters)
        {
        }

        /// <summary>
        /// Used for redesign inputs, where no filters exist, so ActivityFilters is null.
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
            return ContainsInput(name) ? _activityInputs[name] : NullRuntimeValue.Instance;
        }

        public IFilterCollection ActivityFilters => _activityFilters;


        /// <summary>
        /// An input counts as empty when it is absent, its value is null, or its text is null or
        /// empty. For example, an input present with "" returns true, and one present with "0"
        /// returns false.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name)) return true;
            var rtv = GetInputValue(name);

            return rtv == null || string.IsNullOrEmpty(rtv.AsString());
        }
    }
}
