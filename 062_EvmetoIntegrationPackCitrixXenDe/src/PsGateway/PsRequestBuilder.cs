/*
 * Turns a list of input bindings into parameters on a new PsRequest, reading each value from an
 * ActivityCommand. BindInputs hands every binding to a private visitor, whose Visit overload for
 * the binding's kind decides whether to add a parameter, under what name and with what value.
 * Build, or the implicit conversion, returns the request the builder fills.
 */
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public class PsRequestBuilder
    {
        private readonly PsRequest _request;

        public PsRequestBuilder(string commandName)
        {
            _request = new PsRequest(commandName);
        }

        /// <summary>
        /// Returns the same instance each time, so bindings added after Build still change the
        /// request already returned.
        /// </summary>
        public PsRequest Build()
        {
            return _request;
        }

        public PsRequestBuilder BindInputs(IEnumerable<InputBinding> bindings, ActivityCommand command)
        {
            ParameterBinder binder = new ParameterBinder(_request, command);
            binder.AddParameters(bindings);
            return this;
        }

        public static implicit operator PsRequest(PsRequestBuilder builder)
        {
            return builder.Build();
        }


        /// <summary>
        /// Each Visit overload adds a parameter only when the command holds the properties it
        /// reads, so a missing input leaves its parameter out instead of sending null.
        /// </summary>
        private class ParameterBinder : IInputBindingVisitor
        {
            private readonly PsRequest _psRequest;
            private readonly ActivityCommand _command;

            public ParameterBinder(PsRequest psRequest, ActivityCommand command)
            {
                _psRequest = psRequest;
                _command = command;
            }

            public void AddParameters(IEnumerable<InputBinding> bindings)
            {
                foreach (var binding in bindings)
                {
                    binding.Accept(this);
                }
            }

            public void Visit(DirectInputBinding binding)
            {
                // The value is converted to the binding's ParameterType and sent under
                // ParameterName, not under the display name.
                if (_command.ContainsProperty(binding.DisplayName))
                {
                    var val = _command.GetPropertyValue(binding.DisplayName, binding.ParameterType);
                    _psRequest.AddParameter(binding.ParameterName, val);
                }
            }

            public void Visit(SwitchInputBinding binding)
            {
                bool val;
                // An absent property and a property read as false both leave the switch out; only
                // true adds it.
                if (_command.TryGetPropertyValue<bool>(binding.DisplayName, out val) && val)
                {
                    _psRequest.AddParameter(binding.ParameterName, true);
                }
            }

            public void Visit(CredentialInputBinding binding)
            {
                // A credential is built only when both the user and the password properties are
                // present; if either is missing, no parameter is added.
                if (_command.ContainsProperty(binding.UserDisplayName) &&
                    _command.ContainsProperty(binding.PasswordDisplayName))
                {
                    var userName = _command.GetPropertyValue<string>(binding.UserDisplayName);
                    var password = _command.GetPropertyValue<string>(binding.PasswordDisplayName);
                    PSCredential psCredential = CredentialHelper.Create(userName, password);
                    _psRequest.AddParameter(binding.ParameterName, psCredential);
                }
            }

            public void Visit(IndirectInputBinding binding)
            {
                if (_command.ContainsProperty(binding.DisplayName))
                {
                    // The parameter's name is itself read from another command property, so the
                    // name chosen at run time decides which cmdlet parameter receives the value.
                    var newName = _command.GetPropertyValue<string>(binding.InternalNameProvider);
                    var val = _command.GetPropertyValue(binding.DisplayName, binding.ParameterType);
                    _psRequest.AddParameter(newName, val);
                }
            }
        }

    }
}
