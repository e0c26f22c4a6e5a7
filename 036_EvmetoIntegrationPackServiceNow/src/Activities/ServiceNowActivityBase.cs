/*
 * Shared base for the ServiceNow activities that connects the Orchestrator design and execute
 * entry points to a ServiceNowProvider. Both paths check the connection settings, create a client
 * factory that is disposed when the call ends, and build a context around the provider. They then
 * store the current inputs in _inputs and call the subclass's Design or Execute. Subclass
 * properties read dynamic inputs through ValueOf, which relies on _inputs having been set first.
 */
using System;
using System.Net;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Exceptions;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    using Evmeto.Management;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public abstract class ServiceNowActivityBase : Microsoft.SystemCenter.Orchestrator.Integration.IActivityWithRedesign
    {
        private static readonly DateTime BuildDate = new DateTime(2026, 7, 1);

        private const string ProductKeyX86 = "50215EA8-B422-47FF-803E-238911B4C75C";

        private const string ProductKeyX64 = "0BF652FB-FD24-42B1-BD56-5554420C5EF9";

        private const string ProductKey = ProductKeyX86;

        /// <summary>
        /// Holds the inputs of the current design or execute call. It is set before the subclass
        /// hook runs so that ValueOf can see them.
        /// </summary>
        private IInputCollection _inputs;

        protected abstract void Execute(ExecuteContext context);

        [ActivityConfiguration, ActivityOutput]
        public ServiceNowOptions Configuration { get; set; }

        public void Design(IActivityDesigner designer)
        {
            // The first design is handled as a redesign with a null-object request, so a single
            // path builds the form.
            Redesign(designer, NullRedesignRequest.Instance);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                ValidateConfiguration();

                using (var clientFactory = CreateClientFactory())
                {
                    var provider = new ServiceNowProvider(Configuration, clientFactory);
                    var context = new DesignContext(provider, designer, request.RedesignInputs);
                    _inputs = request.RedesignInputs;

                    Design(context);
                }
            }
            catch (Exception ex)
            {
                // Design-time failures, including bad configuration, are shown in a message box
                // instead of propagating to the designer.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public virtual void Execute(IActivityRequest request, IActivityResponse response)
        {
            // Order: license, then configuration, then required inputs, all before any client is
            // created. Unlike Redesign, nothing here is caught, so a failure throws to the caller.
            ValidateLicense();
            ValidateConfiguration();
            Validate(new ValidateContext(request.Inputs));

            using (var clientFactory = CreateClientFactory())
            {
                var provider = new ServiceNowProvider(Configuration, clientFactory);
                var context = new ExecuteContext(provider, request, response);
                _inputs = request.Inputs;

                Execute(context);
            }
        }

        /// <summary>
        /// Returns NullRuntimeValue.Instance instead of null when the name is not in the current
        /// inputs.
        /// </summary>
        protected IRuntimeValue ValueOf(string name)
        {
            IRuntimeValue value;

            return _inputs.TryGetValue(name, out value)
                ? value
                : NullRuntimeValue.Instance;
        }

        protected virtual void Design(DesignContext context)
        {
        }

        public virtual void Validate(IValidateContext validate)
        {
        }

        protected ServiceNowClientFactory CreateClientFactory()
        {
            return new ServiceNowClientFactory(Configuration);
        }

        protected IWebProxy GetProxyServer()
        {
            if (string.IsNullOrEmpty(Configuration.ProxyServer))
            {
                return null;
            }

            return new WebProxy(new Uri(Configuration.ProxyServer)) { Credentials = Configuration.ProxyCredentials };
        }

        protected virtual void ValidateConfiguration()
        {
            // Empty, relative and malformed URLs all fail this absolute-URI check and are reported
            // as a missing ServiceNow URL.
            if (!Uri.IsWellFormedUriString(Configuration.WebService, UriKind.Absolute))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("ServiceNow URL");
            }

            if (string.IsNullOrEmpty(Configuration.UserName))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("User Name");
            }
        }

        private void ValidateLicense()
        {
            var validator = new LicenseValidator();

            validator.Validate(ProductKey, BuildDate);
        }
    }
}
