using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Build returns the same PsRequest instance, not a copy, so later BindInputs calls change
    /// requests that were already built.
    /// </summary>
    public class PsRequestBuilder
    {
        /// <summary>
        /// A request for executing a PowerShell command.
        /// </summary>
        private readonly PsRequest _psRequest;

        /// <summary>
        /// Initializes a new instance of the <see cref="PsRequestBuilder"/> class.
        /// </summary>
        public PsRequestBuilder(string psCommandName)
        {
            _psRequest = PsRequest.Create(psCommandName);
        }

        /// <summary>
        /// Uses a pre-initialized <see cref="PsRequest"/> as the basis for this builder.
        /// </summary>
        /// <param name="request">The request.</param>
        public PsRequestBuilder(PsRequest request)
        {
            // The given request is changed in place by later binds.
            _psRequest = request;
        }

        /// <summary>
        /// Builds the <see cref="PsRequest"/> from the state of the builder.
        /// </summary>
        /// <returns></returns>
        public PsRequest Build()
        {
            return _psRequest;
        }

        /// <summary>
        /// Binds the inputs.
        /// </summary>
        /// <param name="bindings">
        /// The bindings. <see cref="InputBinding" />.
        /// </param>
        /// <param name="inputContext">
        /// The context containing the values of the bound inputs. <see cref="IInputContext" />.
        /// </param>
        /// <returns>
        /// The with bind inputs.
        /// </returns>
        public PsRequestBuilder BindInputs(IEnumerable<InputBinding> bindings, IInputContext inputContext)
        {
            // Bindings are applied in order. Two bindings with the same parameter name make
            // PsRequest.AddParameter throw.
            var binder = new ParameterBinder(_psRequest, inputContext);
            binder.AddParameters(bindings);
            return this;
        }

        /// <summary>
        /// Implicit cast to PsRequest.
        /// </summary>
        public static implicit operator PsRequest(PsRequestBuilder builder)
        {
            return builder.Build();
        }


        #region Parameter binder

        /// <summary>
        /// Responsible for creating the parameters using a common pattern.
        /// </summary>
        private class ParameterBinder 
            : IInputBindingVisitor
        {
            private readonly PsRequest _psRequest;
            private readonly IInputContext _inputContext;

            public ParameterBinder(PsRequest psRequest, IInputContext inputContext)
            {
                _psRequest = psRequest;
                _inputContext = inputContext;
            }

            /// <summary>
            /// Add a collection of parameters to the PowerShell command being built.
            /// </summary>
            /// <param name="bindings">Parameter Bindings (such as from a schema) 
            /// <see cref="InputBinding"/>.</param>
            public void AddParameters(IEnumerable<InputBinding> bindings)
            {
                foreach (var binding in bindings)
                {
                    binding.Accept(this);
                }
            }

            /// <summary>
            /// A missing input or an input with no internal value adds nothing, so the command's
            /// own default applies.
            /// </summary>
            public void Visit(DirectInputBinding binding)
            {
                // Don't add if the input doesn't exist, there is no primitive value
                // associated with the input, or we don't have a valid primitive value.
                if (!_inputContext.ContainsInput(binding.DisplayName))
                {
                    return;
                }

                object value = _inputContext.GetInputValue(binding.DisplayName, binding.ParameterType);
                if (!binding.HasInternalValue(value))
                {
                    return;
                }

                _psRequest.AddParameter(
                    binding.ParameterName,
                    binding.GetInternalValue(value));
            }

            public void Visit(SwitchInputBinding binding)
            {
                bool isEnabled;

                // Added only when the input exists, reads as a bool, and is true. False or missing
                // leaves the switch off.
                if (_inputContext.TryGetInputValue(binding.DisplayName, out isEnabled) && isEnabled)
                {
                    _psRequest.AddParameter(binding.ParameterName, true);
                }
            }

            public void Visit(CredentialInputBinding binding)
            {
                // Both the user and the password input must be present, or no credential is bound.
                if (!_inputContext.ContainsInput(binding.UserDisplayName) ||
                    !_inputContext.ContainsInput(binding.PasswordDisplayName))
                {
                    return;
                }

                var userName = _inputContext.GetInputValue<string>(binding.UserDisplayName);
                var password = _inputContext.GetInputValue<string>(binding.PasswordDisplayName);

                PSCredential psCredential = PsCredentialHelper.Create(userName, password);

                _psRequest.AddParameter(binding.ParameterName, psCredential);
            }

            public void Visit(IndirectInputBinding binding)
            {
                if (!_inputContext.ContainsInput(binding.DisplayName))
                {
                    return;
                }

                // The parameter name itself is read from another input, named by
                // InternalNameProvider.
                string parameterName = _inputContext.GetInputValue<string>(binding.InternalNameProvider);
                object value = _inputContext.GetInputValue(binding.DisplayName, binding.ParameterType);

                // Unlike direct bindings, the value is added without a HasInternalValue check.
                _psRequest.AddParameter(parameterName, value);
            }
        }
        #endregion
    }
}
