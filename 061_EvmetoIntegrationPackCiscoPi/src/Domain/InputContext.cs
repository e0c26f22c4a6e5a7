/*
 * Reads activity inputs and filters by name, returning NullRuntimeValue.Instance instead of
 * failing for an input that is not present. The inputs-only constructor leaves filters null;
 * DesignContext builds it that way from the redesign inputs.
 */
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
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
        {
            _activityInputs = activityRequest.Inputs;
            _activityFilters = activityRequest.Filters;
        }

        public InputContext(IInputCollection activityInputs)
        {
            _activityInputs = activityInputs;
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
            // An absent name yields the shared null runtime value rather than indexing the
            // collection.
            if (!ContainsInput(name))
            {
                return NullRuntimeValue.Instance;
            }

            return _activityInputs[name];
        }

        public IFilterCollection ActivityFilters
        {
            get { return _activityFilters; }
        }

        /// <summary>
        /// An absent input, a null value, or empty text all count as empty. For example, an input
        /// present with "" returns true.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name)) return true;

            var v = GetInputValue(name);

            return (v == null || string.IsNullOrEmpty(v.AsString()));
        }
    }
}
