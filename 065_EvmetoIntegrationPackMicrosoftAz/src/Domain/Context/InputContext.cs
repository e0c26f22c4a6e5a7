/*
 * Adapts the Orchestrator input and filter collections to the framework's `IInputContext`. Every
 * lookup first checks `ContainsInput`, so a missing name never reaches the collection indexer.
 */
using static Evmeto.Common.PowerShellFramework.Context.RuntimeValueExtensions;
using IInputContext = Evmeto.Common.PowerShellFramework.Context.IInputContext;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context
{
    /// <summary>
    /// Wraps the orchestrator inputs. Missing names give null, default(T) or the null runtime value
    /// instead of throwing; TryGetInputValue returns false for them.
    /// </summary>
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
        { }

        /// <summary>
        /// Used at design time, where there is no filter collection; `ActivityFilters` is null in
        /// that case.
        /// </summary>
        public InputContext(IInputCollection activityInputs) : this(activityInputs, null)
        { }

        public bool ContainsInput(string propertyName)
        {
            return _activityInputs.Contains(propertyName);
        }

        public object GetInputValue(string name, System.Type type)
        {
            return !ContainsInput(name) ? null : _activityInputs[name].GetValue(type);
        }

        public T GetInputValue<T>(string name)
        {
            return !ContainsInput(name) ? default(T) : _activityInputs[name].GetValue<T>();
        }

        public bool TryGetInputValue<T>(string name, out T result)
        {
            // A missing input gives default(T) and a false result.
            if (!ContainsInput(name))
            {
                result = default(T);
                return false;
            }
            return _activityInputs[name].TryGetValue<T>(out result);
        }

        public IRuntimeValue this[string name]
        {
            // Same result as `GetInputValue(name)`, so a missing name gives the null runtime
            // value.
            get { return GetInputValue(name); }
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return !ContainsInput(name) ? (IRuntimeValue)NullRuntimeValue.Instance : _activityInputs[name];
        }

        public IFilterCollection ActivityFilters
        {
            get { return _activityFilters; }
        }

        /// <summary>
        /// True for a missing input, a null runtime value, or a value whose text is null or empty.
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
