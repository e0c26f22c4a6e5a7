/*
 * Builds one activity input and chooses its default value from the value carried over from a
 * redesign request, any given default and an allowed-value list. When the input was present, the
 * type methods take its value and convert it to the target type; if its text contains a marker
 * string, it stays as text. They then check it against the allowed list and pass it to
 * IActivityInput.WithDefaultValue. WithAllowedValues and WithDefaultValue rerun that check against
 * the value held so far, so the result depends on call order.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Extensions;
    using Evmeto.Common.Extensions;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class InputDesigner : IInputDesigner
    {
        /// <summary>
        /// True when the redesign request held this input. When true, a type method overwrites
        /// _value from _rtv, and WithDefaultValue keeps that value unless it is null or not
        /// allowed. When false, WithDefaultValue always replaces _value with the given default.
        /// </summary>
        private readonly bool _inputExists;
        private readonly IRuntimeValue _rtv;
        private readonly IActivityInput _input;
        /// <summary>
        /// The default chosen so far; the most recent call that passes it on to the input decides
        /// the input's default.
        /// </summary>
        private object _value;
        /// <summary>
        /// Null until WithAllowedValues is called, and while it is null every value counts as
        /// allowed.
        /// </summary>
        private IEnumerable<object> _allowedValues;

        public InputDesigner(
            bool inputExists,
            IRuntimeValue rtv,
            IActivityInput input)
        {
            _inputExists = inputExists;
            _rtv = rtv;
            _input = input;
            _value = null;
            _allowedValues = null;
        }

        /// <summary>
        /// When the input existed, its text replaces any earlier value. Otherwise an earlier value,
        /// for example one from WithDefaultValue, is kept, and _rtv is read only if no value was
        /// set. A value outside the allowed list becomes null, so the input gets no default.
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

            if (_value != null && IsNotAllowedValue(_value))
                _value = null;

            _input.WithDefaultValue(_value);
            return this;
        }

        /// <summary>
        /// Example: an existing input whose value converts to 7 gives a default of 7. If allowed
        /// values "1" and "2" were set beforehand, 7 is rejected and the default becomes 0, not
        /// null as in AsString, and 0 is set even though it is not in the list either.
        /// </summary>
        public IInputDesigner AsByte()
        {
            if (_inputExists)
            {
                // A value whose text contains the marker string is kept as text and not converted;
                // the other numeric methods and AsBool do the same.
                _value = IsSpecialValue(_rtv) ? (object)_rtv.AsString() : RtvAsByte;
            }

            if (_value == null)
            {
                _value = RtvAsByte;
            }

            if (_value != null && IsNotAllowedValue(_value))
                _value = 0;

            _input.WithDefaultValue(_value);
            return this;
        }

        /// <summary>
        /// A NullReferenceException from the conversion becomes 0; any other exception from AsByte
        /// propagates to the caller.
        /// </summary>
        private int RtvAsByte
        {
            get
            {
                try
                {
                    return _rtv.AsByte();
                }
                catch (NullReferenceException)
                {
                    return 0;
                }
            }
        }

        public IInputDesigner AsInt16()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? (object)_rtv.AsString() : RtvAsInt16;
            }

            if (_value == null)
            {
                _value = RtvAsInt16;
            }

            if (_value != null && IsNotAllowedValue(_value))
                _value = 0;

            _input.WithDefaultValue(_value);
            return this;
        }

        /// <summary>
        /// Same fallback to 0 as RtvAsByte; other conversion exceptions still propagate.
        /// </summary>
        private int RtvAsInt16
        {
            get
            {
                try
                {
                    return _rtv.AsInt16();
                }
                catch (NullReferenceException)
                {
                    return 0;
                }
            }
        }

        public IInputDesigner AsInt32()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? (object)_rtv.AsString() : RtvAsInt32;
            }

            if (_value == null)
            {
                _value = RtvAsInt32;
            }

            if (_value != null && IsNotAllowedValue(_value))
                _value = 0;

            _input.WithDefaultValue(_value);
            return this;
        }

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
                    return 0;
                }
            }
        }

        public IInputDesigner AsInt64()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? (object)_rtv.AsString() : RtvAsInt64;
            }

            if (_value == null)
            {
                _value = RtvAsInt64;
            }

            if (_value != null && IsNotAllowedValue(_value))
                _value = 0;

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
                _value = IsSpecialValue(_rtv) ? (object)_rtv.AsString() : RtvAsDecimal;
            }

            if (_value == null)
            {
                _value = RtvAsDecimal;
            }

            if (_value != null && IsNotAllowedValue(_value))
                _value = 0;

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
                _value = IsSpecialValue(_rtv) ? (object)_rtv.AsString() : RtvAsDouble;
            }

            if (_value == null)
            {
                _value = RtvAsDouble;
            }

            if (_value != null && IsNotAllowedValue(_value))
                _value = 0;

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
        /// Unlike the numeric methods, AsBool runs no allowed-value check, so an allowed list never
        /// replaces a bool default.
        /// </summary>
        public IInputDesigner AsBool()
        {
            if (_inputExists)
            {
                _value = IsSpecialValue(_rtv) ? (object)_rtv.AsString() : RtvAsBoolean;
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
                catch (NullReferenceException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A date-time input takes its default as text, with the same allowed-value handling as
        /// AsString.
        /// </summary>
        public IInputDesigner AsDateTime()
        {
            return AsString();
        }

        /// <summary>
        /// Returns true only when the value's text is non-empty and contains the marker literal. A
        /// null runtime value or empty text counts as ordinary and is converted.
        /// </summary>
        private static bool IsSpecialValue(IRuntimeValue rtv)
        {
            if (rtv == null)
                return false;

            string strValue = rtv.AsString();
            if (strValue.IsNullOrEmpty())
                return false;

            int firstWaveIndex = strValue.IndexOf("\\`d.T.~", 0, StringComparison.InvariantCulture);

            if (firstWaveIndex == -1)
                return false;

            return true;
        }

        public IInputDesigner NotRequired()
        {
            _input.NotRequired();
            return this;
        }

        public IInputDesigner WithAllowedValues(IList<string> list)
        {
            _allowedValues = list;
            // The check uses the value as it is now, so the order of calls matters. A number is
            // compared by its text, so 5 stays when the list holds "5".
            if (_value != null && IsNotAllowedValue(_value))
            {
                // Only a rejected value is passed on again, now as null; an allowed value keeps
                // the default the input already has.
                _value = null;
                _input.WithDefaultValue(_value);
            }

            // The same list is also given to the input's list browser.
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
        /// Example: the input existed with value 7, allowed values "1" and "2" were set first, and
        /// AsInt32 stored 0. WithDefaultValue(1) then keeps the non-null 0, finds 0 not in the
        /// list, and replaces it with 1.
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

            // A rejected value falls back to the given default, even if that default is not in the
            // list either.
            if (_value != null && IsNotAllowedValue(_value))
                _value = defaultValue;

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
        /// Checks both the object itself and its Convert.ToString text. That text uses the current
        /// culture, so a double 1.5 may become "1,5" and fail to match "1.5".
        /// </summary>
        private bool IsNotAllowedValue(object value)
        {
            return _allowedValues != null && !_allowedValues.Contains(value)
                && !_allowedValues.Contains(Convert.ToString(value));
        }
    }
}
