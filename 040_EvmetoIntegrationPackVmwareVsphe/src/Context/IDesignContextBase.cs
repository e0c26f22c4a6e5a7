/*
 * Builds the design-time description of an Orchestrator activity by registering inputs, outputs,
 * filters and correlated data on an IActivityDesigner. DesignContextBase wraps the designer
 * together with an optional InputContext over the redesign inputs, and falls back to "absent" or
 * NullRuntimeValue.Instance when no redesign request was given. DesignInput hands back an
 * InputDesigner that already holds the input's existing value and whether it existed. The fluent
 * calls on that designer share its _value field, so each call sees the default chosen by the calls
 * before it, and their order changes the result. Each of those calls pushes the current value to
 * the designer input as its default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public interface IDesignContextBase : IInputContext
    {
        DesignContextBase.InputDesigner DesignInput(string name);
        DesignContextBase.OutputDesigner DesignOutput(string name);
        IActivityFilter DesignFilter(string name);
        void DesignCorrelatedOutputs(Type type);
    }

    /// <summary>
    /// Base for the design contexts: answers input queries from the redesign request, if there is
    /// one, and forwards all declarations to the designer.
    /// </summary>
    public abstract class DesignContextBase : IDesignContextBase
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputContext _inputContext;

        protected DesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            _designer = designer;
            // A null redesign request leaves _inputContext null, and every input member below
            // checks for that before using it.
            _inputContext = redesignRequest != null ? new InputContext(redesignRequest.RedesignInputs) : null;
        }

        public InputDesigner DesignInput(string name)
        {
            // The existence flag and the current value come from the redesign inputs, while the
            // new input comes from the designer, so a redesigned activity keeps what the user
            // entered.
            return new InputDesigner(ContainsInput(name), GetInputValue(name), _designer.AddInput(name));
        }

        public OutputDesigner DesignOutput(string name)
        {
            return new OutputDesigner(_designer.AddOutput(name));
        }

        public IActivityFilter DesignFilter(string name)
        {
            return _designer.AddFilter(name);
        }

        public void DesignCorrelatedOutputs(Type type)
        {
            _designer.AddCorellatedData(type);
        }

        public bool ContainsInput(string name)
        {
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            // Without a redesign request, the null runtime value stands in so callers never get
            // null from here.
            return _inputContext != null ? _inputContext.GetInputValue(name) : Common.Integration.Activity.Null.NullRuntimeValue.Instance;
        }

        public bool IsNullOrEmpty(string name)
        {
            // Without a redesign request, every input counts as empty.
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name] => _inputContext != null ? _inputContext[name] : Common.Integration.Activity.Null.NullRuntimeValue.Instance;

        /// <summary>
        /// This is null in both cases, because the redesign InputContext is built from inputs only,
        /// with no filter collection.
        /// </summary>
        public IFilterCollection ActivityFilters => _inputContext?.ActivityFilters;


        /// <summary>
        /// Wraps one designer output so that its data type can be set in a chain after
        /// DesignOutput.
        /// </summary>
        public class OutputDesigner
        {
            private readonly IActivityOutput _output;

            public OutputDesigner(IActivityOutput output)
            {
                _output = output;
            }

            /// <summary>
            /// The returned object is not used; the call is made for its effect on the output, and
            /// the designer itself is returned for chaining.
            /// </summary>
            public OutputDesigner AsNumber()
            {
                // ReSharper disable once UnusedVariable
                var o = _output.AsNumber();


                return this;
            }
            public OutputDesigner AsString()
            {
                // ReSharper disable once UnusedVariable
                var o = _output.AsString();

                return this;
            }
            public OutputDesigner AsDateTime()
            {
                // ReSharper disable once UnusedVariable
                var o = _output.AsDateTime();

                return this;
            }

        }

        /// <summary>
        /// Picks the default value for one designer input from, in order of preference, the
        /// redesign value, a value from an earlier call and a type's fallback, and checks it
        /// against an optional allowed-value list.
        /// </summary>
        public class InputDesigner
        {
            private readonly bool _inputExists;
            private readonly IRuntimeValue _rtv;
            private readonly IActivityInput _input;
            /// <summary>
            /// Default chosen so far; it persists across chained calls and starts as null.
            /// </summary>
            private object _value;
            /// <summary>
            /// Stays null until WithAllowedValues is called; while it is null, every value counts
            /// as allowed.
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
            /// Trace: input exists with text "a" and the allowed list is ["b"], so _value becomes
            /// "a", fails the check and is cleared, and the input gets a null default.
            /// </summary>
            public InputDesigner AsString()
            {
                if(_inputExists)
                    _value = _rtv.AsString();

                if (_value == null)
                    _value = _rtv.AsString();

                if (_value != null && IsNotAllowedValue(_value))
                    _value = null;

                _input.WithDefaultValue(_value);

                return this;
            }

            /// <summary>
            /// An existing value that holds the marker text is kept as a string rather than parsed,
            /// so it survives redesign intact; otherwise it is read as int. A value outside the
            /// allowed list falls back to 0.
            /// </summary>
            public InputDesigner AsInt32()
            {
                if (_inputExists)
                    _value = (IsSpecialValue(_rtv))
                        ? _rtv.AsString()
                        : RtvAsInt32;

                // Reached when the input is absent and no earlier call (such as WithDefaultValue)
                // set a value; for example, with WithDefaultValue(5) called first, 5 is kept.
                if (_value == null)
                    _value = RtvAsInt32;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0;

                _input.WithDefaultValue(_value);

                return this;
            }

            /// <summary>
            /// Only NullReferenceException is mapped to 0; any other exception from the conversion
            /// reaches the caller.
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

            /// <summary>
            /// Same steps as AsInt32 with long values; a disallowed value becomes 0L.
            /// </summary>
            public InputDesigner AsInt64()
            {
                if (_inputExists)
                    _value = (IsSpecialValue(_rtv))
                        ? _rtv.AsString()
                        : RtvAsInt64;

                if (_value == null)
                    _value = RtvAsInt64;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0L;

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

            /// <summary>
            /// Same steps as AsInt32 with uint values; a disallowed value becomes 0U.
            /// </summary>
            public InputDesigner AsUInt32()
            {
                if (_inputExists)
                    _value = (IsSpecialValue(_rtv))
                        ? _rtv.AsString()
                        : RtvAsUInt32;

                if (_value == null)
                    _value = RtvAsUInt32;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0U;

                _input.WithDefaultValue(_value);

                return this;
            }

            private uint RtvAsUInt32
            {
                get
                {
                    try
                    {
                        return _rtv.AsUInt32();
                    }
                    catch (NullReferenceException)
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Same steps as AsInt32 with ulong values; a disallowed value becomes 0UL.
            /// </summary>
            public InputDesigner AsUInt64()
            {
                if (_inputExists)
                    _value = (IsSpecialValue(_rtv))
                        ? _rtv.AsString()
                        : RtvAsUInt64;

                if (_value == null)
                    _value = RtvAsUInt64;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0UL;

                _input.WithDefaultValue(_value);

                return this;
            }

            private ulong RtvAsUInt64
            {
                get
                {
                    try
                    {
                        return _rtv.AsUInt64();
                    }
                    catch (NullReferenceException)
                    {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// Same steps as AsInt32 with decimal values; a disallowed value becomes 0M.
            /// </summary>
            public InputDesigner AsDecimal()
            {
                if (_inputExists)
                    _value = (IsSpecialValue(_rtv))
                        ? _rtv.AsString()
                        : RtvAsDecimal;

                if (_value == null)
                    _value = RtvAsDecimal;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0M;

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
            /// <summary>
            /// Same steps as AsInt32 with float values; a disallowed value becomes 0F.
            /// </summary>
            public InputDesigner AsSingle()
            {
                if (_inputExists)
                    _value = (IsSpecialValue(_rtv))
                        ? _rtv.AsString()
                        : RtvAsSingle;

                if (_value == null)
                    _value = RtvAsSingle;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0F;


                _input.WithDefaultValue(_value);

                return this;
            }
            private float RtvAsSingle
            {
                get
                {
                    try
                    {
                        return _rtv.AsSingle();
                    }
                    catch (NullReferenceException)
                    {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// Same steps as AsInt32 with double values; a disallowed value becomes 0D.
            /// </summary>
            public InputDesigner AsDouble()
            {
                if (_inputExists)
                    _value = (IsSpecialValue(_rtv))
                        ? _rtv.AsString()
                        : RtvAsDouble;

                if (_value == null)
                    _value = RtvAsDouble;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0D;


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
            /// Dates are stored as their text, so they follow the string path, including the
            /// allowed-value check.
            /// </summary>
            public InputDesigner AsDateTime()
            {
                return AsString();
            }
            /// <summary>
            /// Unlike the other typed calls, this one does not check the allowed-value list.
            /// </summary>
            public InputDesigner AsBool()
            {
                if (_inputExists)
                    _value = IsSpecialValue(_rtv)
                        ? _rtv.AsString()
                        : RtvAsBoolean;

                if (_value == null)
                    _value = RtvAsBoolean;

                _input.WithDefaultValue(_value);

                return this;
            }

            /// <summary>
            /// Returns true when the value's text contains the marker sequence at least once; a
            /// null value, or empty text, returns false.
            /// </summary>
            private static bool IsSpecialValue(IRuntimeValue rtv)
            {
                if (rtv == null) return false;
                string str = rtv.AsString();
                if (str.IsNullOrEmpty())
                    return false;
                int num = str.IndexOf("\\`d.T.~", 0, StringComparison.InvariantCulture);
                if (-1 == num)
                    return false;
                str.IndexOf("\\`d.T.~", num + 1, StringComparison.InvariantCulture);
                return true;
            }


            /// <summary>
            /// A NullReferenceException during the conversion is read as false.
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
            /// Because WithAllowedValues stores the list that later typed calls check against,
            /// calling it before AsInt32 makes a value outside the list fall back to 0, not to
            /// null.
            /// </summary>
            public InputDesigner WithAllowedValues(IList<string> list)
            {
                _allowedValues = list;

                // A numeric value chosen earlier is compared with the list by its text.
                if (_value != null && IsNotAllowedValue(_value))
                {
                    _value = null;
                    _input.WithDefaultValue(_value);
                }

                // The same list is shown to the user as the input's choices.
                _input.WithListBrowser(_allowedValues);

                return this;
            }
            public InputDesigner WithListBrowser(IEnumerable<string> list)
            {
                _input.WithListBrowser(list);

                return this;
            }

            public InputDesigner WithEnumBrowser(Type type)
            {
                _input.WithEnumBrowser(type);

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
            /// A redesign value wins if it exists and is allowed; otherwise defaultValue is used.
            /// Trace: with the input absent, defaultValue replaces any value set by an earlier
            /// typed call. With the input present as "x" and the allowed list ["y"], "x" fails the
            /// check and defaultValue is used.
            /// </summary>
            public InputDesigner WithDefaultValue(object defaultValue)
            {
                if (!_inputExists)
                    _value = defaultValue;

                if (_value == null)
                    _value = defaultValue;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = defaultValue;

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
            /// Each value is checked both as the object itself and as its Convert.ToString text, so
            /// a boxed int 3 matches a list entry "3".
            /// </summary>
            private bool IsNotAllowedValue(object value)
            {
                return _allowedValues != null && !_allowedValues.Contains(value)
                    && !_allowedValues.Contains(System.Convert.ToString(value));
            }
        }
    }
}
