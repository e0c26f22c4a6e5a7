/*
 * Sets an activity input's default value and browsers at design time through a fluent chain on one
 * IActivityInput. The As* method for the input's type picks a candidate value from the runtime
 * value. A NullReferenceException during conversion gives 0, or false for booleans.
 * WithAllowedValues and WithDefaultValue then adjust that candidate. The As* methods and
 * WithDefaultValue each write _value to the input, so the last of them in a chain decides the
 * default. State lives in _value and _allowedValues, which persist between chained calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public class InputDesigner : IInputDesigner
    {
        /// <summary>
        /// True when the activity already holds a value for this input; WithDefaultValue lets a
        /// supplied default win only when this is false.
        /// </summary>
        private readonly bool _inputExists;
        private readonly IRuntimeValue _rtv;
        private readonly IActivityInput _input;
        /// <summary>
        /// Candidate default carried across chained calls; it starts null.
        /// </summary>
        private object _value;
        /// <summary>
        /// Null until WithAllowedValues runs; while it is null, IsNotAllowedValue accepts every
        /// value.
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

        /// <summary>
        /// Takes the runtime text as the candidate. It drops the candidate to null when an allowed
        /// list is already set and the text is not in it.
        /// </summary>
        public IInputDesigner AsString()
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
                if (IsNotAllowedValue(_value))
                    _value = null;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        public IInputDesigner AsDateTime()
        {
            // Dates are kept as their runtime text, so the default is whatever string the input
            // holds.
            AsString();
            return this;
        }

        public IInputDesigner AsByte()
        {
            if (_inputExists)
            {
                // Text containing the marker string is kept as raw text instead of being
                // converted, so it survives as the default. Other values become the converted
                // number, boxed as int because RtvAsByte returns int.
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsByte;
            }

            if (_value == null)
            {
                _value = RtvAsByte;
            }

            if (_value != null)
            {
                // Numeric types fall back to 0, not null, when the value is outside the allowed
                // list. For example, a stored 7 with allowed values "1" and "2" becomes 0.
                if (IsNotAllowedValue(_value))
                    _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        public IInputDesigner AsInt16()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsInt16;
            }

            if (_value == null)
            {
                _value = RtvAsInt16;
            }

            if (_value != null)
            {
                if (IsNotAllowedValue(_value))
                    _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        public IInputDesigner AsInt32()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsInt32;
            }

            if (_value == null)
            {
                _value = RtvAsInt32;
            }

            if (_value != null)
            {
                if (IsNotAllowedValue(_value))
                    _value = 0;
            }

            _input.WithDefaultValue(_value);
            return this;
        }

        /// <summary>
        /// The Rtv* getters turn a NullReferenceException from the runtime value into 0, or false
        /// for booleans. Any other conversion exception still propagates to the caller.
        /// </summary>
        private int RtvAsByte
        {
            get
            {
                try
                {
                    return _rtv.AsByte();
                }
                catch (System.NullReferenceException)
                {
                    return 0;
                }
            }
        }

        private int RtvAsInt16
        {
            get
            {
                try
                {
                    return _rtv.AsInt16();
                }
                catch (System.NullReferenceException)
                {
                    return 0;
                }
            }
        }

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

        public IInputDesigner AsInt64()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsInt64;
            }

            if (_value == null)
            {
                _value = RtvAsInt64;
            }

            if (_value != null)
            {
                if (IsNotAllowedValue(_value))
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
                catch (System.NullReferenceException)
                {
                    return 0;
                }
            }
        }

        public IInputDesigner AsDecimal()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsDecimal;
            }

            if (_value == null)
            {
                _value = RtvAsDecimal;
            }

            if (_value != null)
            {
                if (IsNotAllowedValue(_value))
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
                catch (System.NullReferenceException)
                {
                    return 0;
                }
            }
        }

        public IInputDesigner AsDouble()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsDouble;
            }

            if (_value == null)
            {
                _value = RtvAsDouble;
            }

            if (_value != null)
            {
                if (IsNotAllowedValue(_value))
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
                catch (System.NullReferenceException)
                {
                    return 0;
                }
            }
        }

        public IInputDesigner AsBool()
        {
            if (_inputExists)
            {
                // Booleans skip the allowed-values check, so a value outside a list is kept as it
                // is.
                _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsBoolean;
            }

            if (_value == null)
            {
                _value = RtvAsBoolean;
            }

            _input.WithDefaultValue(_value);
            return this;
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
        /// Returns true when the runtime text contains the literal marker at least once. Null or
        /// empty text returns false.
        /// </summary>
        private static bool IsSpecialValue(IRuntimeValue rtv)
        {
            if (rtv == null)
                return false;
            var value = rtv.AsString();
            if (value.IsNullOrEmpty())
                return false;
            var firstSpecialCharacterIndex = value.IndexOf(@"\`d.T.~", 0, System.StringComparison.InvariantCulture);
            if (firstSpecialCharacterIndex == -1)
                return false;
            var secondSpecialCharacterIndex = value.IndexOf(@"\`d.T.~", firstSpecialCharacterIndex + 1, System.StringComparison.InvariantCulture);
            return true;
        }

        public IInputDesigner NotRequired()
        {
            _input.NotRequired();
            return this;
        }

        /// <summary>
        /// When this follows an As* call, a value that call chose which is not in the list is
        /// cleared to null and written back. In every case the list becomes the input's browser.
        /// </summary>
        public IInputDesigner WithAllowedValues(IList<string> list)
        {
            _allowedValues = list;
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

        public IInputDesigner WithEnumBrowser(System.Type type)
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
        /// The default replaces _value when the input does not exist yet, when _value is still
        /// null, or when _value is outside the allowed list. For example, Limit with
        /// AsInt32().WithDefaultValue(100) ends at 100 on a new activity, while a saved 250 stays
        /// 250.
        /// </summary>
        public IInputDesigner WithDefaultValue(object defaultValue)
        {
            if (!_inputExists)
                _value = defaultValue;

            if (_value == null)
                _value = defaultValue;

            if (_value != null)
            {
                if (IsNotAllowedValue(_value))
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
        /// Checks both the value itself and its text form, so an int 5 matches an allowed "5". With
        /// no list set it returns false.
        /// </summary>
        private bool IsNotAllowedValue(object value)
        {
            return _allowedValues != null && !_allowedValues.Contains(value)
                && !_allowedValues.Contains(System.Convert.ToString(value));
        }
    }
}
