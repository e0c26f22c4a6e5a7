/*
 * Sets up one activity input and chooses its default value. An entered value from before a
 * redesign takes priority; otherwise the runtime value passed in is used, and a value outside an
 * allowed-values list is replaced. _value carries the current choice between chained calls, so
 * call order matters. A type method such as AsString or AsInt32 fills _value, then
 * WithAllowedValues or WithDefaultValue may replace it, and each of these pushes the result to the
 * platform input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public class InputDesigner : IInputDesigner
    {
        /// <summary>
        /// When a value's text contains this tag, IsSpecialValue returns true, and the typed As
        /// methods keep the raw string instead of converting it.
        /// </summary>
        private const string MarkupTag = "\\`d.T.~";

        private readonly bool _inputExists;
        private readonly IRuntimeValue _rtv;
        private readonly IActivityInput _input;
        /// <summary>
        /// The current default candidate. It starts null and is changed by each As method, by
        /// WithAllowedValues and by WithDefaultValue.
        /// </summary>
        private object _value;
        /// <summary>
        /// Null means no restriction. Only WithAllowedValues sets this.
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

        #region IInputDesigner Members

        public IInputDesigner AsString()
        {
            // If the input existed before the redesign, its entered text becomes the value;
            // otherwise the text of the runtime value passed in is tried.
            if(_inputExists)
            {
                _value = _rtv.AsString();
            }

            if(_value == null)
            {
                _value = _rtv.AsString();
            }

            // A string outside the allowed list becomes null, which leaves the input with no
            // default.
            if (_value != null && IsNotAllowedValue(_value))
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
                // A value holding the markup tag stays a string. Any other value is converted,
                // giving 0 on a null reference.
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsInt32;
            }

            if (_value == null)
            {
                _value = RtvAsInt32;
            }

            if (_value != null && IsNotAllowedValue(_value))
            {
                // Numeric inputs fall back to 0 rather than null. For example, 7 with allowed
                // values "1" and "2" becomes 0.
                _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        /// <summary>
        /// Converts the runtime value and turns only a NullReferenceException into 0. Any other
        /// exception from the conversion reaches the caller.
        /// </summary>
        private int RtvAsInt32
        {
            get
            {
                try
                {
                    return _rtv.AsInt32();
                }
                catch(NullReferenceException)
                {
                    return 0; 
                }
            }
        }

        public IInputDesigner AsInt64()
        {
            if (_inputExists)
            {
                // Follows the same rules as AsInt32, but produces a 64-bit value.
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
        
        public IInputDesigner AsDecimal()
        {
            if (_inputExists)
            {
                // Follows the same rules as AsInt32, but produces a decimal value.
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsDecimal;
            }

            if (_value == null)
            {
                _value = RtvAsDecimal;
            }

            if (_value != null && IsNotAllowedValue(_value))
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
                    return 0;
                }
            }            
        }
        
        public IInputDesigner AsDouble()
        {
            if (_inputExists)
            {
                // Follows the same rules as AsInt32, but produces a double value.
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
        
        public IInputDesigner AsBool()
        {
            if (_inputExists)
            {
                // Booleans get no allowed-values check, so this value is kept even if a list was
                // set earlier.
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsBoolean;
            }

            if (_value == null)
            {
                _value = RtvAsBoolean;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        /// <summary>
        /// Returns true only when the text of a non-null value is non-empty and contains MarkupTag
        /// anywhere, compared under the invariant culture.
        /// </summary>
        private static bool IsSpecialValue(IRuntimeValue rtv)
        {
            if (rtv == null) { return false; }

            string rtvStr = rtv.AsString();
            if (rtvStr.IsNullOrEmpty()) { return false; }

            int firstTagPos = rtvStr.IndexOf(MarkupTag, 0, StringComparison.InvariantCulture);
            if (firstTagPos == -1) { return false; }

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
                    // A null reference gives false, matching the 0 fallback of the numeric
                    // conversions.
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
        /// A number is compared by its text, so 5 stays when the list holds "5". A value already set
        /// that is not in the list is cleared both here and on the platform input.
        /// </summary>
        public IInputDesigner WithAllowedValues(IList<string> list)
        {
            _allowedValues = list;

            if (_value != null && IsNotAllowedValue(_value))
            {
                _value = null;
                _input.WithDefaultValue(_value);
            }

            // The list browser always receives the full list, whether or not the value changed.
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
        
        /// <summary>
        /// The default applies when no input existed before the redesign, when nothing has been
        /// chosen yet, or when the chosen value is outside the allowed list; the default itself is
        /// not checked against the list. An entered value that passes keeps priority. For example,
        /// with AsInt32 called first, an entered 5 with default 10 stays 5 on redesign, but becomes
        /// 10 on a first design.
        /// </summary>
        public IInputDesigner WithDefaultValue(object defaultValue)
        {
            if (!_inputExists)
            {
                _value = defaultValue;
            }

            if(_value == null)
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
        #endregion

        /// <summary>
        /// A value is allowed if the list holds it as is or as its text from Convert.ToString. That
        /// text uses the current culture, so a decimal 1.5 may read as "1,5" and miss a "1.5"
        /// entry.
        /// </summary>
        private bool IsNotAllowedValue(object value)
        {
            return _allowedValues != null && !_allowedValues.Contains(value)
                && !_allowedValues.Contains(Convert.ToString(value));
        }
    }
}
