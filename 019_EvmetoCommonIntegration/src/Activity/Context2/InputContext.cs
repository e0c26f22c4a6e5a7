/*
 * Answers input queries over an IInputCollection, plus a filter collection that is null unless it
 * is given directly or taken from an activity request. Missing names never reach the collection's
 * indexer; reads of them return NullRuntimeValue.Instance instead.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Extensions;
    using Evmeto.Common.Extensions;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Null;

    public class InputContext : IInputContext
    {
        private readonly IInputCollection _activityInputs;
        private readonly IFilterCollection _activityFilters;

        public InputContext(IInputCollection activityInputs, IFilterCollection activityFilters)
        {
            _activityInputs = activityInputs;
            _activityFilters = activityFilters;
        }

        public InputContext(IInputCollection activityInputs)
            : this(activityInputs, null)
        {
        }

        public InputContext(IActivityRequest activityRequest)
            : this(activityRequest.Inputs, activityRequest.Filters)
        {
        }

        public bool ContainsInput(string name)
        {
            return _activityInputs.Contains(name);
        }

        public IRuntimeValue this[string name] => GetInputValue(name);

        public IRuntimeValue GetInputValue(string name)
        {
            return !ContainsInput(name)
                       ? NullRuntimeValue.Instance
                       : _activityInputs[name];
        }

        public IFilterCollection ActivityFilters => _activityFilters;

        /// <summary>
        /// Returns true for a missing name, for a value equal to NullRuntimeValue.Instance, or for
        /// a value whose AsString result passes the IsNullOrEmpty extension. The existence check
        /// runs first, so the collection is never indexed by a missing name.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name))
                return true;

            var stringValue = GetInputValue(name);
            return stringValue.Equals(NullRuntimeValue.Instance) || stringValue.AsString().IsNullOrEmpty();
        }
    }
}
