/*
 * Wraps an activity's input collection and optional filter collection behind name-based lookups.
 * Lookups of missing names give defaults: null, default(T), false or a null runtime value. They
 * never index a missing entry.
 */
using System;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.Common.Integration.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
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
        /// Used when there are no filters; ActivityFilters then returns null.
        /// </summary>
        public InputContext(IInputCollection activityInputs) : this(activityInputs, null)
        {
        }

        public bool ContainsInput(string propertyName)
        {
            return _activityInputs.Contains(propertyName);
        }

        public object GetInputValue(string name, Type type)
        {
            if (!ContainsInput(name))
            {
                return null;
            }

            // Conversion to the requested type is left to the runtime value.
            return _activityInputs[name].GetValue(type);
        }

        public T GetInputValue<T>(string name)
        {
            if (!ContainsInput(name))
            {
                return default(T);
            }

            return _activityInputs[name].GetValue<T>();
        }

        /// <summary>
        /// Returns false when the name is missing or its entry is null; otherwise the runtime
        /// value's own TryGetValue decides both the result and the success flag.
        /// </summary>
        public bool TryGetInputValue<T>(string name, out T result)
        {
            result = default(T);

            IRuntimeValue value;

            if (!_activityInputs.TryGetValue(name, out value))
            {
                return false;
            }

            if (value == null)
            {
                return false;
            }

            return value.TryGetValue(out result);
        }

        public IRuntimeValue this[string name]
        {
            get { return GetInputValue(name); }
        }

        public IRuntimeValue GetInputValue(string name)
        {
            if (!ContainsInput(name))
            {
                // A shared null-object rather than null, so the indexer and IsNullOrEmpty can use
                // the result without a null check.
                return NullRuntimeValue.Instance;
            }

            return _activityInputs[name];
        }

        public IFilterCollection ActivityFilters
        {
            get { return _activityFilters; }
        }

        /// <summary>
        /// True for a missing name, a null entry, or an entry whose string form is empty.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name))
            {
                return true;
            }

            var value = GetInputValue(name);

            return value == null || string.IsNullOrEmpty(value.AsString());
        }
    }
}
