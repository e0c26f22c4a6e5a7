/*
 * Gives commands the design-time surface for declaring an activity's inputs, outputs, filters and
 * correlated data on an IActivityDesigner. When a redesign request is supplied, its current input
 * values are wrapped in an InputContext so the input queries here can report them; without one,
 * every query answers as if no input existed. DesignInput returns an InputDesigner, a fluent
 * builder that registers the input and works out its default value. It seeds a candidate from the
 * earlier redesign input, discards values outside any allowed list, and falls back to explicit
 * defaults. The two concrete contexts differ only in whether a SharePoint service is available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain
{
    public abstract class DesignContextBase : IDesignContext, IInputContext, IDesignContextSp
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputContext _inputContext;

        public abstract ISharePointService SpService { get; }

        protected DesignContextBase(IActivityDesigner designer)
            : this(designer, null)
        {
        }

        protected DesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            _designer = designer;
            // A null context marks a first-time design; every input member below checks for it
            // before delegating.
            _inputContext = redesignRequest == null ? null : new InputContext(redesignRequest.RedesignInputs);
        }

        /// <summary>
        /// Presence and value are read before the input is registered, so the builder can carry the
        /// user's earlier choice into the new default.
        /// </summary>
        public InputDesigner DesignInput(string name) =>
            new InputDesigner(ContainsInput(name), GetInputValue(name), _designer.AddInput(name));

        public IActivityOutput DesignOutput(string name) => _designer.AddOutput(name);

        public IActivityFilter DesignFilter(string name) => _designer.AddFilter(name);

        public void DesignCorrelatedOutputs(Type type) => _designer.AddCorellatedData(type);

        public bool ContainsInput(string name) => _inputContext != null && _inputContext.ContainsInput(name);

        public T GetInputValue<T>(string name)
        {
            return _inputContext != null ? _inputContext.GetInputValue<T>(name) : default(T);
        }

        public object GetInputValue(string name, Type type)
        {
            return _inputContext != null ? _inputContext.GetInputValue(name, type) : null;
        }

        public bool TryGetInputValue<T>(string name, out T result)
        {
            result = default(T);
            return _inputContext != null && _inputContext.TryGetInputValue(name, out result);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext != null ? _inputContext.GetInputValue(name) : NullRuntimeValue.Instance;
        }

        /// <summary>
        /// With no redesign context every input counts as empty, so required-input checks run
        /// against this context fail on first design.
        /// </summary>
        public bool IsNullOrEmpty(string name) => _inputContext == null || _inputContext.IsNullOrEmpty(name);

        public IRuntimeValue this[string name] => _inputContext != null ? _inputContext[name] : NullRuntimeValue.Instance;

        /// <summary>
        /// Design time has no filter collection, so reading this property on a design context
        /// always throws.
        /// </summary>
        public IFilterCollection ActivityFilters => throw new NotSupportedException();

        /// <summary>
        /// State persists across the fluent chain: _value is the candidate default and
        /// _allowedValues is the list set by WithAllowedValues. Each step rewrites the input's
        /// default, so call order matters. For example, AsInt32 followed by WithAllowedValues
        /// clears a disallowed value, while WithAllowedValues followed by AsInt32 resets it to 0.
        /// </summary>
        public class InputDesigner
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

            /// <summary>
            /// Example: with allowed list {"A","B"}, a redesign value "B" stays "B", while "C" is
            /// cleared to null, leaving no default.
            /// </summary>
            public InputDesigner AsString()
            {
                if (_inputExists)
                    _value = _rtv.AsString();

                if (_value == null)
                    _value = _rtv.AsString();

                if (_value != null && IsNotAllowedValue(_value))
                    _value = null;

                _input.WithDefaultValue(_value);
                return this;
            }

            public InputDesigner AsInt32()
            {
                if (_inputExists)
                    _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object) RtvAsInt32;

                if (_value == null)
                    _value = RtvAsInt32;

                // Unlike AsString, a disallowed number resets to 0 rather than null.
                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0;

                _input.WithDefaultValue(_value);
                return this;
            }

            private int RtvAsInt32
            {
                get
                {
                    // A NullReferenceException from the conversion is treated as no value and
                    // yields 0; other conversion errors propagate to the caller.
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

            public InputDesigner AsUint32()
            {
                if (_inputExists)
                    _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object)RtvAsUint32;

                if (_value == null)
                    _value = RtvAsUint32;

                if (_value != null && IsNotAllowedValue(_value))
                    _value = 0;

                _input.WithDefaultValue(_value);
                return this;
            }

            private uint RtvAsUint32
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
            /// Booleans are never checked against allowed values. A marker string is preserved as
            /// in AsInt32, and a failed read yields false.
            /// </summary>
            public InputDesigner AsBool()
            {
                if (_inputExists)
                    _value = IsSpecialValue(_rtv) ? _rtv.AsString() : (object) RtvAsBoolean;

                if (_value == null)
                    _value = RtvAsBoolean;

                _input.WithDefaultValue(_value);
                return this;
            }

            /// <summary>
            /// Return true if the runtime value contains a published data marker.
            /// </summary>
            private static bool IsSpecialValue(IRuntimeValue rtv)
            {
                if (rtv == null) return false;
                // The runtime value is read as text; null or empty text cannot hold the marker.
                var value = rtv.AsString();

                if (value.IsNullOrEmpty())
                {
                    return false;
                }

                // Only the presence of the marker matters: one occurrence anywhere in the text
                // makes the result true.
                var indexStart = value.IndexOf(@"\`d.T.~", 0, StringComparison.InvariantCulture);
                if (indexStart == -1)
                {
                    return false;
                }

                var indexEnd = value.IndexOf(@"\`d.T.~", indexStart + 1, StringComparison.InvariantCulture);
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

            public InputDesigner NotRequired()
            {
                _input.NotRequired();
                return this;
            }

            /// <summary>
            /// The list browser is filled from the same sequence used for checking, so the dropdown
            /// and the validation list stay identical.
            /// </summary>
            public InputDesigner WithAllowedValues(IEnumerable<string> list)
            {
                _allowedValues = list;
                if (_value != null)
                {
                    if (IsNotAllowedValue(_value))
                    {
                        _value = null;
                        _input.WithDefaultValue(_value); // Must update this here as following withXXX methods may choke when default value can't be cast to required return type!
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
            /// On first design the given default always wins. On redesign the earlier value is kept
            /// unless it is null or outside the allowed list. Example: with allowed {"1","5"}, a
            /// redesign value "5" stays "5", but "7" becomes defaultValue.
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
            /// If the AllowedValues have been set, ensure the value is one of them or return true.
            /// </summary>
            private bool IsNotAllowedValue(object value) => _allowedValues != null && !_allowedValues.Contains(value)
                && !_allowedValues.Contains(Convert.ToString(value));
        }
    }

    /// <summary>
    /// Design context for PowerShell commands; they have no SharePoint service, so SpService always
    /// throws NotSupportedException.
    /// </summary>
    public class DesignContextPs : DesignContextBase
    {
        public DesignContextPs(IActivityDesigner designer)
            : base(designer)
        {
        }

        public DesignContextPs(IActivityDesigner designer, IRedesignRequest redesignRequest)
            : base(designer, redesignRequest)
        {
        }

        public override ISharePointService SpService => throw new NotSupportedException();
    }

    /// <summary>
    /// Design context for SharePoint commands; it exposes the service passed to either constructor
    /// through SpService.
    /// </summary>
    public class DesignContextSp : DesignContextBase
    {
        private readonly ISharePointService _spService;

        public DesignContextSp(ISharePointService spService, IActivityDesigner designer)
            : base(designer)
        {
            _spService = spService;
        }

        public DesignContextSp(ISharePointService spService, IActivityDesigner designer, IRedesignRequest redesignRequest)
            : base(designer, redesignRequest)
        {
            _spService = spService;
        }

        public override ISharePointService SpService => _spService;
    }
}
