/*
 * Wraps an activity's input collection, and its filter collection when one is given, for looking
 * up inputs by name. The indexer goes through GetInputValue, which checks ContainsInput first, so
 * a missing name never reaches the collection.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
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
        /// ActivityFilters is null for a context built this way.
        /// </summary>
        public InputContext(IInputCollection activityInputs) : this(activityInputs, null)
        {
        }

        public bool ContainsInput(string propertyName)
        {
            return _activityInputs.Contains(propertyName);
        }

        public IRuntimeValue this[string name] => GetInputValue(name);

        /// <summary>
        /// A name that is not present yields NullRuntimeValue.Instance; the collection is not asked
        /// for it.
        /// </summary>
        public IRuntimeValue GetInputValue(string name)
        {
            return !ContainsInput(name) ? NullRuntimeValue.Instance : _activityInputs[name];
        }

        public IFilterCollection ActivityFilters => _activityFilters;

        /// <summary>
        /// Returns true for a missing input, a null value, or a value whose text is null or empty.
        /// Text such as "$NULL" counts as present here.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name))
                return true;

            var input = GetInputValue(name);
            return input == null || string.IsNullOrEmpty(input.AsString());
        }
    }
}
