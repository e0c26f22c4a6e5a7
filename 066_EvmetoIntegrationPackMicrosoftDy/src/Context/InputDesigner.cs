/*
 * Prepares one activity input at design time, choosing its default from the saved runtime value
 * and forwarding browser and flag settings to the wrapped input. Each As* method takes the saved
 * value when the input already exists, falls back to a converted value otherwise, and pushes the
 * result as the default; conversions that hit a NullReferenceException yield zero or false. A
 * saved value that contains the special-value marker is kept as text instead of being converted.
 * Once an allowed-values list is set, it is checked against the current default and can replace or
 * clear it. Every method returns this, so calls chain and their order decides the final default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    public class InputDesigner : IInputDesigner
    {
        private readonly bool _inputExists;
        private readonly IRuntimeValue _rtv;
        private readonly IActivityInput _input;
        /// <summary>
        /// The default chosen so far; starts null and is overwritten by each As* or
        /// WithDefaultValue call, so a later call can replace an earlier choice.
        /// </summary>
        private object _value;
        /// <summary>
        /// Null means no restriction; only WithAllowedValues sets it.
        /// </summary>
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
            if (_inputExists)
            {
                _value = _rtv.AsString();
            }

            // Both branches read the same string, so for a new input the runtime value is still
            // used unless an earlier call already set one.
            if (_value == null)
            {
                _value = _rtv.AsString();
            }

            // A string outside the allowed list is cleared to null, whereas the numeric variants
            // reset to 0.
            if (_value != null 
                && IsNotAllowedValue(_value))
            {
                _value = null;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        public IInputDesigner AsInt32()
        {
            if (_inputExists)
            {
                // Special values stay as raw text so they survive; any other value is converted to
                // a number.
                _value = IsSpecialValue(_rtv)
                             ? _rtv.AsString()
                             : (object)RtvAsInt32;
            }

            // The branch above always leaves a non-null value, so this fills in only for a new
            // input that no earlier call has set.
            if (_value == null)
            {
                _value = RtvAsInt32;
            }

            if (_value != null 
                && IsNotAllowedValue(_value))
            {
                // The replacement 0 is a boxed int here, and the same int is used in the Int64,
                // decimal and double variants.
                _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        /// <summary>
        /// Zero from a failed read cannot be told apart from a saved zero.
        /// </summary>
        private int RtvAsInt32
        {
            get
            {
                try
                {
                    return _rtv.AsInt32();
                }
                catch (NullReferenceException)
                {
                    // Fixed in version 3 of the IL, where null inputs are no longer null
                    return 0;
                }
            }
        }

        public IInputDesigner AsInt64()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv)
                             ? _rtv.AsString()
                             : (object)RtvAsInt64;
            }

            if (_value == null)
            {
                _value = RtvAsInt64;
            }

            if (_value != null 
                && IsNotAllowedValue(_value))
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
                    // Fixed in version 3 of the IL, where null inputs are no longer null
                    return 0;
                }
            }
        }

        public IInputDesigner AsDecimal()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv)
                             ? _rtv.AsString()
                             : (object)RtvAsDecimal;
            }

            if (_value == null)
            {
                _value = RtvAsDecimal;
            }

            if (_value != null 
                && IsNotAllowedValue(_value))
            {
                _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        private decimal RtvAsDecimal
        {
            get
            {
                try
                {
                    return _rtv.AsDecimal();
                }
                catch (NullReferenceException)
                {
                    // Fixed in version 3 of the IL, where null inputs are no longer null
                    return decimal.Zero;
                }
            }
        }

        public IInputDesigner AsDouble()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv)
                             ? _rtv.AsString()
                             : (object)RtvAsDouble;
            }

            if (_value == null)
            {
                _value = RtvAsDouble;
            }

            if (_value != null 
                && IsNotAllowedValue(_value))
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
                    // Fixed in version 3 of the IL, where null inputs are no longer null
                    return 0;
                }
            }
        }

        /// <summary>
        /// Unlike the numeric variants, no allowed-values check runs on the chosen value.
        /// </summary>
        public IInputDesigner AsBool()
        {
            if (_inputExists)
            {
                // The activity data will be a string if it was a special value (placeholder/parameter/etc), but bool otherwise
                _value = IsSpecialValue(_rtv)
                             ? _rtv.AsString()
                             : (object)RtvAsBoolean;
            }

            if (_value == null)
            {
                _value = RtvAsBoolean;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        /// <summary>
        /// True when the value's text contains the marker at least once; a null runtime value or
        /// empty text counts as not special.
        /// </summary>
        private static bool IsSpecialValue(IRuntimeValue rtv)
        {
            if (rtv == null)
            {
                return false;
            }

            var val = rtv.AsString();
            if (val.IsNullOrEmpty())
            {
                return false;
            }

            var firstIndex = val.IndexOf(@"\`d.T.~",  0, StringComparison.InvariantCulture);

            if (firstIndex == -1)
            {
                return false;
            }

            val.IndexOf(@"\`d.T.~", firstIndex + 1, StringComparison.InvariantCulture);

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
                    // Fixed in version 3 of the IL, where null inputs are no longer null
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
        /// Meant to follow an As* call: the list is checked against the default chosen so far, and
        /// a default outside it is cleared to null and pushed again before the list is shown as the
        /// browser.
        /// </summary>
        public IInputDesigner WithAllowedValues(IList<string> list)
        {
            _allowedValues = list;

            // A number default is compared by its text, so 5 stays when the list holds "5".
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
            // Unlike WithAllowedValues, this sets no restriction list, so later default checks are
            // unaffected.
            try
            {
                _input.WithListBrowser(list);
            }
            catch (Exception)
            {
                // Ignore null refs in development
            }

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

        /// <summary>
        /// For a new input the given default always wins; for an existing one it fills in only when
        /// no value was found or the found value is outside the allowed list. Example: with no list
        /// set, an existing input saved as 7 keeps 7 after WithDefaultValue(5), while a new input
        /// becomes 5.
        /// </summary>
        public IInputDesigner WithDefaultValue(object defaultValue)
        {
            if (!_inputExists)
            {
                _value = defaultValue;
            }

            if (_value == null)
            {
                _value = defaultValue;
            }

            // In the case where we've just overwritten the value but the new default is also no good, replace that one too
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
        
        /// <summary>
        /// Reports false whenever no list is set; otherwise both the object and its
        /// Convert.ToString form must be missing from the list to report true.
        /// </summary>
        private bool IsNotAllowedValue(object value)
        {
            return _allowedValues != null && !_allowedValues.Contains(value)
                && !_allowedValues.Contains(Convert.ToString(value));
        }
    }
}
