/*
 * Wraps one activity input at design time and keeps a current value, which is pushed to the input
 * as its default after each typed or default step. The value comes from the existing runtime value
 * when the input already exists, or from the given default when it does not, and allowed-value
 * lists can override it. Calls are chained, and their order matters because each step reads what
 * earlier steps left in the current value. RuntimeValueExtensions gives typed reads that fall back
 * to defaults when the read throws NullReferenceException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    public class InputDesigner
    {
        private readonly IActivityInput _input;
        /// <summary>
        /// Set once by the caller; decides whether the existing runtime value or a supplied default
        /// wins.
        /// </summary>
        private readonly bool _inputExists;
        private readonly IRuntimeValue _rtv;
        private IEnumerable<string> _allowedValues;
        private object _value;

        public InputDesigner(bool inputExists, IRuntimeValue rtv, IActivityInput input)
        {
            _inputExists = inputExists;
            _rtv = rtv;
            _input = input;
            _value = null;
            _allowedValues = null;
        }

        /// <summary>
        /// A read that throws NullReferenceException yields 0, so an unreadable value behaves like
        /// zero.
        /// </summary>
        private int RtvAsInt32
        {
            get
            {
                try
                {
                    return _rtv.AsInt32();
                }
                catch (System.NullReferenceException)
                {
                    return 0;
                }
            }
        }

        private bool RtvAsBoolean
        {
            get
            {
                try
                {
                    return _rtv.AsBoolean();
                }
                catch (System.NullReferenceException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// For an existing input, the current text replaces any earlier value; if that text is not
        /// in the allowed list, the default is cleared to null.
        /// </summary>
        public InputDesigner AsString()
        {
            if (_inputExists)
            {
                _value = _rtv.AsString();
            }
            if (_value == null)
            {
                _value = _rtv.AsString();
            }
            if (_value != null)
            {
                if (_allowedValues != null)
                {
                    if (!((IEnumerable<object>)_allowedValues).Contains(_value))
                    {
                        _value = null;
                    }
                }
            }
            _input.WithDefaultValue(_value);

            return this;
        }


        /// <summary>
        /// Worked case: AsInt32 followed by WithDefaultValue(30), as for a wait timeout. If the
        /// input exists with 45, both steps keep 45; if it does not exist, WithDefaultValue sets 30
        /// whatever AsInt32 read.
        /// </summary>
        public InputDesigner AsInt32()
        {
            if (_inputExists)
            {
                _value = RtvAsInt32;
            }
            if (_value == null)
            {
                _value = RtvAsInt32;
            }
            if (_value != null)
            {
                if (_allowedValues != null)
                {
                    // Allowed values are compared as text, so 5 matches the entry "5".
                    if (!_allowedValues.Contains(_value.ToString()))
                    {
                        // A value whose text is not in the allowed list resets the value to 0.
                        _value = 0;
                    }
                }
            }
            _input.WithDefaultValue(_value);

            return this;
        }

        /// <summary>
        /// Has no allowed-value check, and boolean reads that throw NullReferenceException become
        /// false.
        /// </summary>
        public InputDesigner AsBool()
        {
            if (_inputExists)
            {
                _value = RtvAsBoolean;
            }
            if (_value == null)
            {
                _value = RtvAsBoolean;
            }
            _input.WithDefaultValue(_value);

            return this;
        }

        public InputDesigner AsType<T>()
        {
            if (_inputExists)
            {
                _value = _rtv.AsType<T>();
            }
            if (_value == null)
            {
                _value = _rtv.AsType<T>();
            }
            _input.WithDefaultValue(_value);

            return this;
        }

        public InputDesigner NotRequired()
        {
            _input.NotRequired();
            return this;
        }

        /// <summary>
        /// A current value whose text is not listed is cleared, and the cleared default is pushed
        /// at once; the list also becomes the input's browser.
        /// </summary>
        public InputDesigner WithAllowedValues(IEnumerable<string> list)
        {
            _allowedValues = list;
            if (_value != null)
            {
                if (!_allowedValues.Contains(_value.ToString()))
                {
                    _value = null;
                    _input.WithDefaultValue(_value);
                }
            }
            _input.WithListBrowser(_allowedValues);
            return this;
        }

        public InputDesigner WithEnumBrowser(System.Type enumType)
        {
            _input.WithListBrowser(System.Enum.GetValues(enumType));
            return this;
        }

        public InputDesigner WithListBrowser(IEnumerable<string> list)
        {
            _input.WithListBrowser(list);
            return this;
        }

        public InputDesigner WithBoolBrowser()
        {
            _input.WithBooleanBrowser();
            return this;
        }

        public InputDesigner WithDateTimeBrowser()
        {
            _input.WithDateTimeBrowser();
            return this;
        }

        public InputDesigner WithFileBrowser()
        {
            _input.WithFileBrowser();
            return this;
        }

        public InputDesigner WithFolderBrowser()
        {
            _input.WithFolderBrowser();
            return this;
        }

        /// <summary>
        /// Applies the default when the input does not exist or nothing has been set yet. With
        /// allowed values A and B, a current value "C" and default "A", the value becomes "A".
        /// </summary>
        public InputDesigner WithDefaultValue(object defaultValue)
        {
            if (!_inputExists)
            {
                _value = defaultValue;
            }
            if (_value == null)
            {
                _value = defaultValue;
            }
            if (_value != null)
            {
                if (_allowedValues != null)
                {
                    if (!_allowedValues.Contains(_value.ToString()))
                    {
                        _value = defaultValue;
                    }
                }
            }
            _input.WithDefaultValue(_value);

            return this;
        }

        public InputDesigner WithRedesign()
        {
            _input.WithRedesign();
            return this;
        }

        public InputDesigner PasswordProtect()
        {
            _input.PasswordProtect();
            return this;
        }
    }

    public static class RuntimeValueExtensions
    {
        /// <summary>
        /// Returns default(T) when the read throws NullReferenceException, so an enum falls back to
        /// its zero value and a reference type to null.
        /// </summary>
        public static T AsType<T>(this IRuntimeValue rtv)
        {
            try
            {
                return rtv.As<T>();
            }
            catch (NullReferenceException)
            {
                return default(T);
            }
        }

        public static bool AsBool(this IRuntimeValue rtv)
        {
            try
            {
                return rtv.AsBoolean();
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }
    }
}
