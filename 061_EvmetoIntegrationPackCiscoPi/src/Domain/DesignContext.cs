/*
 * Adapts the Orchestrator activity designer for the commands' DoDesign methods. On redesign, it
 * lets previously entered input values carry over as defaults. DesignInput adds an input to the
 * designer and returns a fluent InputDesigner holding three things: whether the redesign request
 * had that input, its current runtime value, and the new designer input. Each call in the chain
 * recomputes the default it pushes to the input. Outputs, filters and correlated data pass
 * straight through to the designer. The IInputContext members read the redesign inputs and behave
 * as if no input exists when no redesign request was given. ActivityFilters is always null here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
{
    public class DesignContext : IDesignContext
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputContext _inputContext;
        private readonly CiscoPiServiceConfig _config;

        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest, CiscoPiServiceConfig config)
        {
            _designer = designer;
            // With no redesign request there is no input context. The IInputContext members below
            // test for this null.
            _inputContext = redesignRequest != null ? new InputContext(redesignRequest.RedesignInputs) : null;
            _config = config;
        }

        #region InputDesigner

        /// <summary>
        /// Chain calls in order. A type call such as AsString or AsInt32 first loads the existing
        /// value. WithDefaultValue then replaces it only when the input was absent, the value is
        /// null, or the value is not allowed. Only WithAllowedValues sets the allowed list;
        /// WithListBrowser shows choices without checking the value.
        /// </summary>
        public class InputDesigner
        {
            private readonly bool _inputExists;
            private readonly IRuntimeValue _rtv;
            private readonly IActivityInput _input;
            /// <summary>
            /// _value is the default last pushed to the input. _allowedValues stays null until
            /// WithAllowedValues, and while it is null IsNotAllowedValue accepts everything.
            /// </summary>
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

            public InputDesigner AsString()
            {
                if (_inputExists)
                {
                    // The redesign request's text becomes the default, so redesign keeps what was
                    // entered.
                    _value = _rtv.AsString();
                }

                if (_value == null)
                {
                    _value = _rtv.AsString();
                }

                if (_value != null)
                {
                    if (IsNotAllowedValue(_value)) _value = null;
                }

                _input.WithDefaultValue(_value);

                return this;
            }

            public InputDesigner AsInt32()
            {
                if (_inputExists)
                {
                    // Text containing the token string is kept as a string rather than being read
                    // as a number. Otherwise the value is read as Int32.
                    _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsInt32;
                }

                if (_value == null)
                {
                    _value = RtvAsInt32;
                }

                if (_value != null)
                {
                    // A disallowed number falls back to 0, whereas AsString clears a disallowed
                    // value to null.
                    if (IsNotAllowedValue(_value)) _value = 0;
                }

                _input.WithDefaultValue(_value);
                return this;
            }

            /// <summary>
            /// A NullReferenceException from the read yields 0. Any other exception from AsInt32
            /// propagates to the caller.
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
                        return 0;
                    }
                }
            }

            public InputDesigner AsBool()
            {
                if (_inputExists)
                {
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
            /// Returns true when the value's text contains the token string at least once. A null
            /// runtime value or empty text returns false.
            /// </summary>
            private static bool IsSpecialValue(IRuntimeValue rtv)
            {
                if (rtv == null)
                {
                    return false;
                }

                var runtimeValue = rtv.AsString();
                if (runtimeValue.IsNullOrEmpty())
                {
                    return false;
                }

                var firstTokenIndex = runtimeValue.IndexOf("\\`d.T.~", 0, StringComparison.InvariantCulture);
                if (firstTokenIndex == -1)
                {
                    return false;
                }

                runtimeValue.IndexOf("\\`d.T.~", firstTokenIndex + 1, StringComparison.InvariantCulture);

                return true;
            }

            /// <summary>
            /// Same pattern as RtvAsInt32, yielding false when the read throws
            /// NullReferenceException.
            /// </summary>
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

            public InputDesigner NotRequired()
            {
                _input.NotRequired();

                return this;
            }

            /// <summary>
            /// Stores the list that IsNotAllowedValue checks. If the current value is not in the
            /// list, the default is cleared to null before the list browser is attached. Example:
            /// current value "X" with list {"A","B"} leaves no default.
            /// </summary>
            public InputDesigner WithAllowedValues(IEnumerable<string> list)
            {
                _allowedValues = list;

                if (_value != null)
                {
                    if (IsNotAllowedValue(_value))
                    {
                        _value = null;
                        _input.WithDefaultValue(_value);
                    }
                }

                _input.WithListBrowser(_allowedValues);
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

            public InputDesigner WithDateTimeBrowser()
            {
                _input.WithDateTimeBrowser();
                return this;
            }

            /// <summary>
            /// A value carried over from redesign stays unless it is null or disallowed. Example: a
            /// redesign with Max Results 50 and a default of 1000 keeps 50. With no redesign, 1000
            /// is used.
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
                    if (IsNotAllowedValue(_value)) _value = defaultValue;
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

            /// <summary>
            /// Both the raw value and its string form are checked, so the int 5 counts as allowed
            /// when the list holds "5".
            /// </summary>
            private bool IsNotAllowedValue(object value)
            {
                return _allowedValues != null && !_allowedValues.Contains(value)
                    && !_allowedValues.Contains(System.Convert.ToString(value));
            }
        }


        #endregion
        #region Design Context

        public InputDesigner DesignInput(string name)
        {
            // AddInput runs on every call, so calling DesignInput twice with one name adds two
            // inputs.
            return new InputDesigner(ContainsInput(name), GetInputValue(name), _designer.AddInput(name));
        }

        public IActivityOutput DesignOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        public IActivityFilter DesignFilter(string name)
        {
            return _designer.AddFilter(name);
        }

        public void DesignCorrelatedOutputs(Type type)
        {
            _designer.AddCorellatedData(type);
        }

        #endregion
        
        #region IInputContext

        public CiscoPiServiceConfig Config { get { return _config; } }

        public bool ContainsInput(string name)
        {
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext == null ? NullRuntimeValue.Instance : _inputContext.GetInputValue(name);
        }

        /// <summary>
        /// Without a redesign request, every input counts as null or empty.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name]
        {
            get { return _inputContext == null ? NullRuntimeValue.Instance : _inputContext[name]; }
        }

        public IFilterCollection ActivityFilters
        {
            // Always null.
            get { return null; }
        }
        #endregion
    }
}
