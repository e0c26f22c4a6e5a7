/*
 * Provides the design-time context for an Orchestrator activity. It adds inputs, outputs and
 * filters to an `IActivityDesigner`, and it reads back the values the user entered earlier when a
 * redesign request is supplied. Without a redesign request there are no inputs, so every read
 * returns false, `default`, null or `NullRuntimeValue.Instance`. `DesignInput` registers an input
 * and returns an `InputDesigner`. That fluent helper sets the input's default value from any
 * existing value and keeps it within an allowed-value list.
 */
using IInputContext = Evmeto.Common.PowerShellFramework.Context.IInputContext;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using EnsureThat;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context
{
    public class DesignContext : IDesignContext
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputContext _inputContext;

        /// <summary>
        /// Used when there is no redesign request, so input reads find nothing.
        /// </summary>
        public DesignContext(IActivityDesigner designer, IAdService adService = null)
            : this(designer, redesignRequest: null, adService: adService)
        {
        }

        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest, IAdService adService = null)
        {
            _designer = designer;
            // A null `_inputContext` stands for "no previous inputs", and every reader below
            // checks for it.
            _inputContext = redesignRequest != null ? new InputContext(redesignRequest.RedesignInputs) : null;
            AdService = adService;
        }

        public IAdService AdService { get; }

        public InputDesigner DesignInput(string name)
        {
            // The current value is read before the input is added, so the returned designer can
            // offer it as the default.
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

        /// <summary>
        /// Determine if the activity has an input with the specified name.
        /// </summary>
        public bool ContainsInput(string name)
        {
            // Returns false whenever there is no redesign request.
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

        /// <summary>
        /// Gets the input value for the specified <paramref name="name" />.
        /// </summary>
        /// <typeparam name="T">The expected type of the input value</typeparam>
        /// <param name="name">The name of the activity configuration property</param>
        /// <returns>The input value, or the default value of <typeparamref name="T"/>
        /// if the input value is unavailable. </returns>
        public T GetInputValue<T>(string name)
        {
            return _inputContext != null ? _inputContext.GetInputValue<T>(name) : default(T);
        }

        public object GetInputValue(string name, System.Type type)
        {
            return _inputContext?.GetInputValue(name, type);
        }

        public bool TryGetInputValue<T>(string name, out T result)
        {
            result = default(T);
            // `result` is assigned first because `&&` can skip the call that would set the out
            // parameter.
            return _inputContext != null && _inputContext.TryGetInputValue<T>(name, out result);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext != null ? _inputContext.GetInputValue(name) : NullRuntimeValue.Instance;
        }

        public bool IsNullOrEmpty(string name)
        {
            // Treated as empty when there is no redesign request.
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name]
        {
            get { return _inputContext != null ? _inputContext[name] : NullRuntimeValue.Instance; }
        }

        public IFilterCollection ActivityFilters
        {
            // There are no filters at design time, so this is always null.
            get { return null; }
        }

        /// <summary>
        /// Fluent helper for one input. `_value` holds the default that is pushed to the designer,
        /// and `_allowedValues`, once set, limits what that default may be. Both are compared
        /// through invariant text, so the order of the calls affects the final default.
        /// </summary>
        public class InputDesigner
        {
            private readonly bool _inputExists;
            private readonly IRuntimeValue _rtv;
            private readonly IActivityInput _input;

            private object _value;
            private System.Collections.Generic.IEnumerable<object> _allowedValues;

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
                // When the input already exists, its entered text becomes the default.
                if (_inputExists)
                {
                    _value = _rtv.AsString();
                }
                if (_value == null)
                {
                    _value = _rtv.AsString();
                }

                // A value outside the allowed list is cleared to null, so the designer offers no
                // default.
                if (_value != null && _allowedValues != null && !_allowedValues.Contains(_value))
                {
                    _value = null;
                }

                _input.WithDefaultValue(_value);
                return this;
            }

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

                // Ints fall back to 0 rather than null when not allowed. The allowed values are
                // strings, so the int is compared through its invariant text form.
                if (_value != null && _allowedValues != null && !_allowedValues.Contains(System.Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture)))
                {
                    // A disallowed integer falls back to 0 rather than null. For example, an
                    // existing 7 with allowed values {"1","2"} gives a default of 0.
                    _value = 0;
                }

                _input.WithDefaultValue(_value);
                return this;
            }

            /// <summary>
            /// A `NullReferenceException` thrown by the conversion gives 0 instead.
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
                // No allowed-value check is made for booleans.
                _input.WithDefaultValue(_value);
                return this;
            }

            /// <summary>
            /// A `NullReferenceException` thrown by the conversion gives false instead.
            /// </summary>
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
            /// A default already chosen is checked against the new list through its invariant text;
            /// for example, 5 is compared as "5". If it is not in the list, the default is reset to
            /// null. The list is also shown as the input's browser.
            /// </summary>
            public InputDesigner WithAllowedValues(System.Collections.Generic.IEnumerable<string> list)
            {
                _allowedValues = list;
                if (_value != null && !_allowedValues.Contains(System.Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture)))
                {
                    _value = null;
                    _input.WithDefaultValue(_value); // reset the default value to not be the invalid value
                }

                _input.WithListBrowser(_allowedValues);
                return this;
            }

            public InputDesigner WithListBrowser(System.Collections.Generic.IEnumerable<string> list)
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
            /// The given default is used when the input is absent, when the existing value is null,
            /// or when that value is not allowed. For example, with allowed {"A","B"}, an existing
            /// "C" and a default of "A", the result is "A". An existing, allowed value is kept.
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
                if (_value != null && _allowedValues != null && !_allowedValues.Contains(System.Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture)))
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
    }
}
