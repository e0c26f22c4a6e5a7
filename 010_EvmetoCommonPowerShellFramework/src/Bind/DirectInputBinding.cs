/*
 * Input binding that passes a value straight to a named, typed parameter, optionally translating
 * display values to internal values through a map. The nested ValueBinding is a fluent helper.
 * WithValue creates the map on first use and returns a ValueBinding that shares it; FromValue adds
 * the pair and returns the parent binding for further chaining.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public class DirectInputBinding : InputBinding
    {
        public DirectInputBinding(string parameterName, Type parameterType, string displayName)
            : base (parameterName, parameterType )
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
        private IDictionary<object, object> ValueMap { get; set; }

        public override void Accept(IInputBindingVisitor visitor)
        {
            visitor.Visit(this);
        }

        public ValueBinding WithValue(object internalValue)
        {
            if (ValueMap == null)
                ValueMap = new Dictionary<object, object>();

           return new ValueBinding(ValueMap, this).WithInternalValue(internalValue);
        }

        /// <summary>
        /// Without any WithValue call, the display value passes through unchanged; once a map
        /// exists, unmapped values return null. Example: after WithValue(1).FromValue("Yes"),
        /// GetInternalValue("Yes") gives 1 and GetInternalValue("No") gives null.
        /// </summary>
        public object GetInternalValue(object displayValue)
        {
            if (ValueMap == null)
                return displayValue;

            if (ValueMap.Keys.Contains(displayValue))
                return ValueMap[displayValue];

            return null;
        }

        /// <summary>
        /// Mirrors GetInternalValue: true when no map exists or when the key is mapped.
        /// </summary>
        public bool HasInternalValue(object displayValue)
        {
            return ValueMap == null || ValueMap.ContainsKey(displayValue);
        }

        public class ValueBinding
        {
            private object _internalValue;
            private readonly IDictionary<object, object> _map;
            private readonly DirectInputBinding _parentBinding;

            public ValueBinding(IDictionary<object, object> map, DirectInputBinding parentBinding)
            {
                _map = map;
                _parentBinding = parentBinding;
            }

            public ValueBinding WithInternalValue(object internalValue)
            {
                _internalValue = internalValue;
                return this;
            }

            public DirectInputBinding FromValue(object displayValue)
            {
                // Dictionary.Add throws ArgumentException if the same display value is mapped
                // twice.
                _map.Add(displayValue, _internalValue);
                return _parentBinding;
            }
        }
    }
}
