/*
 * Designs one activity input and keeps the value it already holds as the default where that value
 * still fits. It is built knowing whether the input exists, its current runtime value and the
 * platform input. Each As... call converts that value to the chosen type and sets it as the
 * default. Later WithDefaultValue and WithAllowedValues calls may replace that default. The
 * pending value lives in _value, so the order of calls on one designer decides which value wins.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Evmeto.Common.Extensions;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public class InputDesigner : IInputDesigner
    {
        private readonly bool _inputExists;
        private readonly IRuntimeValue _rtv;
        private readonly IActivityInput _input;
        private object _value;
        private IEnumerable<object> _allowedValues;

        public InputDesigner(bool inputExists, IRuntimeValue rtv, IActivityInput input)
        {
            _inputExists = inputExists;
            _rtv = rtv;
            _input = input;
            _value = null;
            _allowedValues = null;
        }

        public IInputDesigner AsString()
        {
            // An existing input always takes the runtime text. A new input takes it only when no
            // earlier call, such as WithDefaultValue, has set _value.
            if (_inputExists)
            {
                _value = _rtv.AsString();
            }

            if (_value == null)
            {
                _value = _rtv.AsString();
            }

            // A value outside an allowed list set earlier is dropped to null.
            if (_value != null && IsNotAllowedValue(_value))
            {
                _value = null;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        public IInputDesigner AsInt32()
        {
            // An existing input whose text holds the marker that IsSpecialValue looks for keeps
            // that raw text as its default instead of being converted to a number.
            if (_inputExists)
            {
                // special CSharp integration replacement values
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsInt32;
            }

            if (_value == null)
            {
                _value = RtvAsInt32;
            }

            if (_value != null && IsNotAllowedValue(_value))
            {
                // A value outside the allowed list falls back to 0, whereas AsString drops it to
                // null.
                _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        private int RtvAsInt32
        {
            get
            {
                // Only a NullReferenceException becomes 0; any other conversion failure propagates
                // to the caller.
                try
                {
                    return _rtv.AsInt32();
                }
                catch (NullReferenceException)
                {
                    return 0;
                }
            }
        }

        public IInputDesigner AsInt64()
        {
            if (_inputExists)
            {
                // special CSharp integration replacement values
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsInt64;
            }

            if (_value == null)
            {
                _value = RtvAsInt64;
            }

            if (_value != null && IsNotAllowedValue(_value))
            {
                _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        private long RtvAsInt64
        {
            get
            {
                try
                {
                    return _rtv.AsInt64();
                }
                catch (NullReferenceException)
                {
                    return 0;
                }
            }
        }

        public IInputDesigner AsDouble()
        {
            if (_inputExists)
            {
                // special CSharp integration replacement values
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsDouble;
            }

            if (_value == null)
            {
                _value = RtvAsDouble;
            }

            if (_value != null && IsNotAllowedValue(_value))
            {
                _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        private double RtvAsDouble
        {
            get
            {
                try
                {
                    return _rtv.AsDouble();
                }
                catch (NullReferenceException)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Unlike the other typed forms, this makes no allowed-values check.
        /// </summary>
        public IInputDesigner AsBool()
        {
            if (_inputExists)
            {
                // special CSharp integration replacement values
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsBoolean;
            }

            if (_value == null)
            {
                _value = RtvAsBoolean;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        private static bool IsSpecialValue(IRuntimeValue rtv)
        {
            if (rtv == null)
            {
                return false;
            }

            var text = rtv.AsString();
            if (text.IsNullOrEmpty())
            {
                return false;
            }

            // The value counts as special when this fixed marker text occurs anywhere in it.
            var firstTagIndex = text.IndexOf("\\`d.T.~", 0, StringComparison.InvariantCulture);
            if (firstTagIndex == -1)
            {
                return false;
            }

            return true;
        }

        private bool RtvAsBoolean
        {
            get
            {
                try
                {
                    return _rtv.AsBoolean();
                }
                catch (NullReferenceException)
                {
                    return false;
                }
            }
        }

        public IInputDesigner NotRequired()
        {
            _input.NotRequired();
            return this;
        }

        /// <summary>
        /// Sets the list that later As... and WithDefaultValue calls check against, and clears a
        /// current value that is outside it.
        /// </summary>
        public IInputDesigner WithAllowedValues(IList<string> list)
        {
            _allowedValues = list;
            // A non-string current value is compared with the list by its text.
            if (_value != null && IsNotAllowedValue(_value))
            {
                _value = null;
                _input.WithDefaultValue(_value);
            }

            _input.WithListBrowser(_allowedValues);
            return this;
        }

        public IInputDesigner WithListBrowser(IEnumerable<string> list)
        {
            _input.WithListBrowser(list);
            return this;
        }

        public IInputDesigner WithEnumBrowser(Type type)
        {
            _input.WithEnumBrowser(type);
            return this;
        }

        public IInputDesigner WithBoolBrowser()
        {
            _input.WithBooleanBrowser();
            return this;
        }

        public IInputDesigner WithFileBrowser()
        {
            _input.WithFileBrowser();
            return this;
        }

        public IInputDesigner WithFolderBrowser()
        {
            _input.WithFolderBrowser();
            return this;
        }

        public IInputDesigner WithDateTimeBrowser()
        {
            _input.WithDateTimeBrowser();
            return this;
        }

        public IInputDesigner WithDefaultValue(object defaultValue)
        {
            // A new input takes defaultValue outright. An existing one keeps its value unless that
            // value is null or outside the allowed list. For example, existing 5 with allowed {1,
            // 2} and default 1 ends as 1.
            if (!_inputExists)
            {
                _value = defaultValue;
            }

            if (_value == null)
            {
                _value = defaultValue;
            }

            if (_value != null && IsNotAllowedValue(_value))
            {
                _value = defaultValue;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        public IInputDesigner WithRedesign()
        {
            _input.WithRedesign();
            return this;
        }

        public IInputDesigner PasswordProtect()
        {
            _input.PasswordProtect();
            return this;
        }

        private bool IsNotAllowedValue(object value)
        {
            // With no list set, nothing is rejected. A value matches if the list holds it as is or
            // as its Convert.ToString text, so int 5 matches "5".
            return _allowedValues != null && !_allowedValues.Contains(value)
                && !_allowedValues.Contains(System.Convert.ToString(value));
        }
    }
}
