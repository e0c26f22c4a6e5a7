/*
 * Wraps an activity's input collection and an optional filter collection, and reads inputs by name
 * as typed values. The typed lookups check ContainsProperty first and give null or the type's
 * default when the input is absent. IsNullOrEmpty builds on TryGetPropertyValue with a string
 * type.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class ActivityCommand
    {
        readonly IInputCollection _activityInputs;
        readonly IFilterCollection _activityFilters;

        public ActivityCommand(string commandName, IInputCollection activityInputs,
            IFilterCollection activityFilters)
        {
            Name = commandName;
            _activityInputs = activityInputs;
            _activityFilters = activityFilters;
        }

        /// <summary>
        /// Filters are left null, so ActivityFilters returns null for commands built this way.
        /// </summary>
        public ActivityCommand(string commandName, IInputCollection activityInputs) :
            this(commandName, activityInputs, null)
        {
        }
        
        public string Name { get; private set; }

        public IFilterCollection ActivityFilters
        {
            get { return _activityFilters; }
        }

        public object GetPropertyValue(string name, Type type)
        {
            // A missing input yields null instead of reaching the collection indexer.
            return !ContainsProperty(name)? null: _activityInputs[name].GetValue(type);
        }

        public T GetPropertyValue<T>(string name) 
        {
            return ContainsProperty(name) ? _activityInputs[name].GetValue<T>() : default(T);
        }

        public bool TryGetPropertyValue<T>(string name, out T result)
        {
            if (ContainsProperty(name))
            {
                result = _activityInputs[name].GetValue<T>();
                return true;
            }

            result = default(T);
            return false;
        }

        /// <summary>
        /// Unlike the other lookups, this overload indexes the collection without checking
        /// ContainsProperty first.
        /// </summary>
        public IRuntimeValue GetPropertyValue(string propertyName)
        {
            return _activityInputs[propertyName];
        }

        public bool ContainsProperty(string propertyName)
        {
            return _activityInputs.Contains(propertyName);
        }

        public bool IsNullOrEmpty(string propertyName)
        {
            string value;
            // True both when the input is absent (the lookup fails) and when it is present but its
            // string value is null or "".
            return !TryGetPropertyValue(propertyName, out value) || string.IsNullOrEmpty(value);
        }
    }
}
