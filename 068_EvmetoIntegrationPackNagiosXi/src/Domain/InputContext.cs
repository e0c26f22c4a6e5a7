/*
 * Reads activity inputs by name over an input collection and an optional filter collection. A name
 * that is not present does not throw: GetInputValue returns NullRuntimeValue.Instance and
 * IsNullOrEmpty reports true.
 */
using System;
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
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
        /// Leaves ActivityFilters null, so code built on this constructor gets no filters.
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
        /// True when the input is missing, its value is null, or its text is empty; whitespace such
        /// as " " counts as present.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            if (!ContainsInput(name))
            {
                return true;
            }
            IRuntimeValue rtv = GetInputValue(name);
            return rtv == null || string.IsNullOrEmpty(rtv.AsString());
        }
    }
}
