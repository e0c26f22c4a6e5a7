/*
 * Lets activity code declare inputs, outputs and filters while carrying over values from an
 * earlier design pass. The two-argument constructor starts a fresh design with no input context;
 * the three-argument one wraps the redesign request's inputs so existing values can be read back.
 * DesignInput registers an input and returns an InputDesigner, whose fluent calls pick the input's
 * default from the existing value, a supplied default and any allowed-values list. Every
 * IInputContext member gives an empty answer when there is no redesign request, so design code can
 * query inputs the same way in both cases.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain
{
    /// <summary>
    /// Handles both activity design and design-time redesign. 
    /// </summary>
    public class DesignContext : IDesignContext, IInputContext
    {
        private readonly IPsGateway _psGateway;
        private readonly IActivityDesigner _designer;
        /// <summary>
        /// Null during initial design; each input member below checks for that before delegating.
        /// </summary>
        private readonly IInputContext _inputContext;

        /// <summary>
        /// Constructor to create a context for initial design.
        /// </summary>
        /// <param name="designer"></param>
        /// <param name="psGateway"></param>
        public DesignContext(IActivityDesigner designer, IPsGateway psGateway)
            : this (designer, null, psGateway)
        {            
        }

        /// <summary>
        /// Constructor to create a context for a request to redesign, for example, to refresh a list value. 
        /// </summary>
        /// <param name="designer"></param>
        /// <param name="redesignRequest"></param>
        /// <param name="psGateway"></param>
        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest, IPsGateway psGateway)
        {
            _designer = designer;
            // A null request leaves the context empty instead of failing, which is what the
            // two-argument constructor relies on.
            _inputContext = redesignRequest != null? new InputContext(redesignRequest.RedesignInputs) : null;
            _psGateway = psGateway;
        }

        /// <summary>
        /// Tracks a candidate default for one input and writes it to the designer input after each
        /// step, so the last call in a chain decides the value shown. Call order matters:
        /// WithAllowedValues before AsString lets AsString reject a stale value, while calling it
        /// afterwards clears the value itself.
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
            /// The value always ends up as the runtime value's string form, whether or not the
            /// input existed. It is then set to null if an allowed list is present and does not
            /// contain it; for example "C" against {"A","B"} leaves no default.
            /// </summary>
            public InputDesigner AsString()
            {
                // If the input exists, use its current value.
                if (_inputExists)
                {
                    _value = _rtv.AsString();
                }

                if (_value == null)
                {
                    _value = _rtv.AsString();
                }

                // But if the current string value has been specified and is not valid, reject it. 
                if ((_value != null) && (_allowedValues!= null) && (!_allowedValues.Contains(_value)))
                {
                    _value = null;
                }

                _input.WithDefaultValue(_value);
                return this;
            }

            /// <summary>
            /// Unlike AsString, a value outside the allowed list becomes 0 rather than null. The
            /// list holds strings, so the integer is compared through ToString; for example 5
            /// against {"1","2"} gives 0.
            /// </summary>
            public InputDesigner AsInt32()
            {
                // If the input exists, use its current value.
                if (_inputExists)
                {
                    _value = RtvAsInt32;
                }

                if (_value == null)
                {
                    _value = RtvAsInt32;
                }

                // But if the current value has been specified and is not valid, reject it. 
                if ((_value != null) && (_allowedValues != null) && (!_allowedValues.Contains(_value.ToString())))
                {
                    _value = 0;
                }

                _input.WithDefaultValue(_value);
                return this;
            }

            /// <summary>
            /// A NullReferenceException from the runtime value is turned into 0, so an input with
            /// no underlying value reads as zero instead of failing the design.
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

            /// <summary>
            /// Applies no allowed-values check; a missing runtime value reads as false through
            /// RtvAsBoolean.
            /// </summary>
            public InputDesigner AsBool()
            {
                // If the input exists, use its current value.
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

            public InputDesigner NotRequired()
            {
                _input.NotRequired();
                return this;
            }

            /// <summary>
            /// Stores the list for later AsString, AsInt32 and WithDefaultValue calls. If a value
            /// is already chosen and its string form is not listed, it is cleared and the cleared
            /// default is pushed to the designer before the list browser is attached.
            /// </summary>
            public InputDesigner WithAllowedValues(IEnumerable<string> list)
            {
                _allowedValues = list;

                // Invalidate existing value if it's no longer in the allowed list.
                if ((_value != null) && (!_allowedValues.Contains(_value.ToString())))
                {
                    _value = null;
                    _input.WithDefaultValue(_value);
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
            /// On initial design the supplied default always wins. On redesign the existing value
            /// is kept unless it is null or outside the allowed list. Example: existing "X",
            /// allowed {"A","B"}, default "A" gives "A"; existing "B" stays "B".
            /// </summary>
            public InputDesigner WithDefaultValue(object defaultValue)
            {
                // If the input doesn't exist, use the default value.
                if (!(_inputExists))
                {
                    _value = defaultValue;
                }

                // Attempt to set the value with the default if it still hasn't been set.
                if (_value == null)
                {
                    _value = defaultValue;
                }

                // But if the current string value has been specified and is not valid, use the default instead. 
                if ((_value != null) && (_allowedValues != null) && (!_allowedValues.Contains(_value.ToString())))
                {
                    _value = defaultValue;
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

        /// <summary>
        /// Each call invokes AddInput on the designer. Whether the input existed, and its value,
        /// come from the redesign inputs; on first design they fall back to false and the null
        /// runtime value.
        /// </summary>
        public InputDesigner DesignInput(string name)
        {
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

        public bool ContainsInput(string name)
        {
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

        public T GetInputValue<T>(string name)
        {
            return _inputContext != null? _inputContext.GetInputValue<T>(name) : default(T);
        }

        public object GetInputValue(string name, System.Type type)
        {
            return _inputContext != null? _inputContext.GetInputValue(name, type) : null;
        }

        /// <summary>
        /// The result is reset to its default first, so it is defined even when there is no input
        /// context and the inner call is skipped.
        /// </summary>
        public bool TryGetInputValue<T>(string name, out T result)
        {
            result = default(T);
            return _inputContext != null && _inputContext.TryGetInputValue(name, out result);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext != null ? _inputContext.GetInputValue(name) : NullRuntimeValue.Instance;
        }

        public bool IsNullOrEmpty(string name)
        {
            // With no input context every input counts as empty, so a required-input check run at
            // design time would report it missing.
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name]
        {
            get { return _inputContext != null? _inputContext[name] : NullRuntimeValue.Instance; }
        }

        public IFilterCollection ActivityFilters
        {
            // There are no filters to read at design time, so callers must handle null here.
            get { return null; }
        }
    }
}
