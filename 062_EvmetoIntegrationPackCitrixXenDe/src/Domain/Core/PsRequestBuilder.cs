/*
 * Builds a PsRequest for one cmdlet. The constructor names the command, and BindInputs turns
 * declared bindings plus the activity command's values into parameters. A private visitor handles
 * each binding kind and adds a parameter only when the command supplies what it needs, so optional
 * inputs left empty are not passed. Build returns the request object the builder holds, not a
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class PsRequestBuilder
    {
        private readonly PsRequest _request;

        public PsRequestBuilder(string commandName)
        {
            _request = new PsRequest(commandName);
        }

        public PsRequest Build()
        {
            return _request;
        }

        /// <summary>
        /// Each call adds parameters to the same request.
        /// </summary>
        public PsRequestBuilder BindInputs(IEnumerable<InputBinding> bindings, ActivityCommand command)
        {
            var binder = new ParameterBinder(_request, command);
            binder.AddParameters(bindings);

            return this;
        }

        private class ParameterBinder : IInputBindingVisitor
        {
            private readonly PsRequest _request;
            private readonly ActivityCommand _command;

            public ParameterBinder(PsRequest request, ActivityCommand command)
            {
                _request = request;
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
                // A missing property adds nothing, so the cmdlet's own default applies.
                if (_command.ContainsProperty(binding.DisplayName))
                {
                    var value = _command.GetPropertyValue(binding.DisplayName, binding.ParameterType);
                    _request.AddParameter(binding.ParameterName, value);
                }
            }

            public void Visit(SwitchInputBinding binding)
            {
                Boolean switchParameterValue;

                // The switch is added as true only when the value reads as a boolean and is true;
                // a false, missing or unreadable value leaves it off instead of passing false.
                if (_command.TryGetPropertyValue(binding.DisplayName, out switchParameterValue) && switchParameterValue)
                {
                    _request.AddParameter(binding.ParameterName, true);
                }
            }

            public void Visit(CredentialInputBinding binding)
            {
                // Both properties must be present; with only one of them, no credential is passed.
                if (_command.ContainsProperty(binding.UserDisplayName)
                    && _command.ContainsProperty(binding.PasswordDisplayName))
                {
                    var userName = _command.GetPropertyValue<string>(binding.UserDisplayName);
                    var password = _command.GetPropertyValue<string>(binding.PasswordDisplayName);

                    var psCredential = CredentialHelper.Create(userName, password);
                    _request.AddParameter(binding.ParameterName, psCredential);
                }
            }

            public void Visit(IndirectInputBinding binding)
            {
                if (_command.ContainsProperty(binding.DisplayName))
                {
                    // have to resolve parameter name first
                    var parameterName = _command.GetPropertyValue<string>(binding.InternalNameProvider);

                    var value = _command.GetPropertyValue(binding.DisplayName, binding.ParameterType);
                    // If the name-provider property holds Filter, for example, the converted value
                    // is added under the parameter Filter.
                    _request.AddParameter(parameterName, value);
                }
            }
        }

        /// <summary>
        /// Unlike the other helpers, this returns nothing, so it cannot continue a fluent chain.
        /// </summary>
        public void AddParameter(string name, object value)
        {
            _request.AddParameter(name, value);
        }

        public PsRequestBuilder SuppressConfirm()
        {
            // Setting Confirm to false turns off PowerShell's confirmation prompt, which an
            // unattended run could not answer.
            _request.AddParameter("Confirm", false);
            return this;
        }

        /// <summary>
        /// Lets derived builders add fixed parameters in their constructors.
        /// </summary>
        protected PsRequest Request
        {
            get { return _request; }
        }
    }
}
