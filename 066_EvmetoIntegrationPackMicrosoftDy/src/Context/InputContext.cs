/*
 * Wraps an activity's input collection and an optional filter collection behind lookups that treat
 * a missing input as the null runtime value instead of an error.
 */
namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
	using Common.Integration.Activity.Null;
	using global::Microsoft.SystemCenter.Orchestrator.Integration;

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

        /// <summary>
        /// When the context is built from inputs alone, as at redesign time, ActivityFilters
        /// returns null.
        /// </summary>
        public InputContext(IInputCollection activityInputs) :
            this(activityInputs, null)
        {
        }
       
		public bool ContainsInput(string propertyName)
        {
            return _activityInputs.Contains(propertyName);
        }

        public IRuntimeValue this[string name] => GetInputValue(name);

	    public IRuntimeValue GetInputValue(string name)
        {
            // The collection is read only for a name it holds; a missing input is the null value.
            return ContainsInput(name) ? _activityInputs[name] : NullRuntimeValue.Instance;
        }

	    public IFilterCollection ActivityFilters => _activityFilters;

	    /// <summary>
	    /// True when the input is absent, its value is null, or its string form is empty; for
	    /// example, an input holding "" counts as empty.
	    /// </summary>
	    public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name))
            {
                return true;
            }

            var runtimeValue = GetInputValue(name);
            return runtimeValue == null || string.IsNullOrEmpty(runtimeValue.AsString());
        }
    }
}
