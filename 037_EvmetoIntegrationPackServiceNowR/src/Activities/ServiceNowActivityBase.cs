/*
 * Shared base for the ServiceNow activities, bridging the Orchestrator designer and runtime to
 * typed design, validate and execute hooks. Execute and Redesign both store the current inputs in
 * one field that ValueOf reads, so derived properties built on ValueOf only work after one of them
 * has run. Execute runs a licensing check, then validation, then sets the client timeout, then
 * builds the context and calls the derived Execute, in that order. The REST client is created
 * lazily from Configuration, and design-time errors are shown in a message box rather than thrown.
 */
using System;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Windows.Forms;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    public abstract class ServiceNowActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Lazy so the configuration is validated and the client built only on first use, after the
        /// host has set Configuration.
        /// </summary>
        private readonly Lazy<IRestClient> _restClient;
        /// <summary>
        /// Replaced on every Execute and Redesign; it is the only source for ValueOf.
        /// </summary>
        private IInputCollection _inputs;
        
        protected ServiceNowActivityBase()
        {
            _restClient = new Lazy<IRestClient>(CreateRestClient);
        }
        
        [ActivityInput("Timeout in Seconds", Optional = true, Default = 100)]
        public int TimeoutInSeconds { get; set; } = 100;

        [ActivityConfiguration, ActivityOutput]
        public ServiceNowConfig Configuration { get; set; }

        public IRestClient RestClient
        {
            get { return _restClient.Value; }
        }

        public void Design(IActivityDesigner designer)
        {
            // The first design pass goes through the same path as a redesign, using a request with
            // no prior selections.
            Redesign(designer, NullRedesignRequest.Instance);
        }

        public virtual void Execute(IActivityRequest request, IActivityResponse response)
        {
            // Inputs must be stored before validation and the derived Execute, because property
            // getters such as TableName read them through ValueOf.
            _inputs = request.Inputs;

            LicensingInfo.Validate();

            Validate(new ValidateContext(_inputs));

            // Applied on every run, so a changed Timeout in Seconds input takes effect on the same
            // lazily created client.
            RestClient.SetTimeout(TimeSpan.FromSeconds(TimeoutInSeconds));

            var context = new ExecuteContext(request, response, RestClient, Configuration.ServiceConfig);
            
             Execute(context);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                _inputs = request.RedesignInputs;

                // Creating the explorer touches RestClient, so a missing or invalid configuration
                // fails here and lands in the catch below.
                var clientFactory = new ServiceNowClientFactory(RestClient);
                var serviceNow = new ServiceNowExplorer(Configuration.ServiceConfig, clientFactory);
                var context = new DesignContext(designer, _inputs, serviceNow);
            
                Design(context);            
            }
            catch (Exception ex)
            {
                // A failure while designing becomes an error dialog, leaving the designer usable
                // instead of crashing it.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public virtual void Validate(IValidateContext validate)
        {
        }

        protected virtual void Design(DesignContext context)
        {
        }

        protected abstract void Execute(ExecuteContext context);
        
        protected IRuntimeValue ValueOf(string name)
        {
            // A name that was never supplied yields NullRuntimeValue.Instance instead of an
            // exception.
            if (_inputs.TryGetValue(name, out var value))
                return value;

            return NullRuntimeValue.Instance;
        }

        private IRestClient CreateRestClient()
        {
            // The implicit conversion throws ArgumentNullException when Configuration is null,
            // before Validate is reached.
            var config = (Evmeto.IntegrationLibrary.ServiceNow.Service.ServiceNowConfig) Configuration;

            config.Validate();

            return new RestClient(config);
        }
    }
}
