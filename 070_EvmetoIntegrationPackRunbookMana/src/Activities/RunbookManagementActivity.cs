/*
 * Base class that adapts Orchestrator's activity interface to per-activity Design, Redesign and
 * Execute overrides. Design and Redesign wrap the designer in a DesignContext, which for a
 * redesign also carries the inputs from the request. Execute checks the license and the connection
 * settings, prepares HTTPS handling, then builds either a legacy OData context or a REST service
 * client depending on UseLegacyApi, and runs the subclass through the matching execution context.
 * Exceptions from the subclass are rethrown as the exception ExceptionFactory builds from them.
 */
using System;
using System.Collections.Concurrent;
using System.Data.Services.Client;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.Domain;
using Evmeto.IntegrationPack.RunbookManagement.Domain.Context;
using Evmeto.IntegrationPack.RunbookManagement.SCOService;
using Evmeto.IntegrationPack.RunbookManagement.Service;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities
{
    /// <summary>
    /// Base class for runbook management activities
    /// </summary>
    public abstract class RunbookManagementActivity : IActivityWithRedesign
    {      
        /// <summary>
        /// Configuration for the integration pack
        /// </summary>        
        [ActivityConfiguration]
        [ActivityOutput]
        public ConfigurationData Connection { get; set; }
        
        /// <summary>
        /// Design the activity
        /// </summary>
        /// <param name="designer">The activity designer</param>
        public void Design(IActivityDesigner designer)
        {
            // A first design has no redesign request, so NullInputCollection.Instance is passed
            // where Redesign passes the request's inputs.
            var context = new DesignContext(designer, NullInputCollection.Instance);
            this.Design(context);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            // Passing the request's inputs lets the subclass read values already chosen, such as
            // StartRunbookActivity's parameter count.
            var context = new DesignContext(designer, request.RedesignInputs);
            this.Redesign(context);
        }

        /// <summary>
        /// Execute the activity
        /// </summary>
        /// <param name="request">The activity request</param>
        /// <param name="response">The response</param>
        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            // Order matters: Validate must precede ConfigureServicePointManager, which builds a
            // Uri from WebService and would throw on a null or empty value rather than report the
            // missing setting.
            ValidateLicense();
            Validate(Connection);
            ConfigureServicePointManager(Connection);

            if (Connection.UseLegacyApi)
            {
                var context = CreateOrchestratorContext(Connection);
                var executionContext = new ExecutionContextLegacyApi(request, response, context);
                this.TryExecute(executionContext);
            }
            else
            {
                // The REST client sits in a using block, so it is disposed after execution even
                // when the activity throws.
                using (var service = new OrchestratorService(Connection.ServiceConfiguration))
                {
                    var executionContext = new ExecutionContextRestApi(request, response, service);
                    this.TryExecute(executionContext);
                }
            }
        }

        /// <summary>
        /// Every exception from a subclass's Execute, including its own input checks such as the
        /// polling interval, is rethrown as the exception ExceptionFactory builds from it.
        /// </summary>
        private void TryExecute(IExecutionContext context)
        {
            try
            {
                this.Execute(context);
            }
            catch (Exception e)
            {
                throw ExceptionFactory.ExecuteActivityException(e);
            }
        }

        /// <summary>
        /// Execute the activity
        /// </summary>        
        protected abstract void Execute(IExecutionContext context);

        protected virtual void Design(IDesignContext context)
        {            
        }

        protected virtual void Redesign(IDesignContext context)
        {
        }

        /// <summary>
        /// Create the orchestrator context via data service library (OData)
        /// </summary>
        /// <param name="config">Configuration object</param>
        /// <returns>Created data service host context</returns>
        public static OrchestratorContext CreateOrchestratorContext(ConfigurationData config)
        {
            // Credentials come from the configured username, password and domain;
            // MergeOption.OverwriteChanges makes entities loaded again through this context take
            // the server's values over tracked local ones.
            var context = new OrchestratorContext(new Uri(config.WebService)) { Credentials = new NetworkCredential(config.Username, config.Password, config.Domain), MergeOption = MergeOption.OverwriteChanges};
            return context;
        }

        /// <summary>
        /// Hosts whose certificate errors are tolerated, compared case-insensitively; a concurrent
        /// dictionary because this static set is shared by all activity executions in the process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> CertificateValidationSkippedHosts = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Any certificate without policy errors passes; otherwise it passes only when the sender
        /// is an HttpWebRequest whose host is in CertificateValidationSkippedHosts, so an error
        /// from an unlisted host returns false.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            var webRequest = sender as HttpWebRequest;
            return webRequest != null && webRequest.RequestUri != null && CertificateValidationSkippedHosts.ContainsKey(webRequest.RequestUri.Host);
        }

        private static void ConfigureServicePointManager(ConfigurationData configuration)
        {
            Uri source = new Uri(configuration.WebService);
            
            // Plain HTTP needs no TLS or certificate settings, so nothing is changed; the test is
            // a substring match on the lower-cased scheme.
            if(source.Scheme.ToLower().Contains("https") == false)
            {
                return;
            }

            // The |= adds TLS 1.2 to the enabled protocols without removing those already set.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            // The host is added before the callback is installed; ServicePointManager settings are
            // process-wide, so the callback then judges every HTTPS request, and hosts added by
            // earlier executions stay in the set.
            if (configuration.SkipCertificateValidation)
            {
                CertificateValidationSkippedHosts.TryAdd(source.Host, true);
                ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
            }            
        }

        /* INTERNAL */

        /// <summary>
        /// Validate configuration object and set default values where necessary
        /// </summary>
        /// <param name="configuration">The configuration object</param>
        private void Validate(ConfigurationData configuration)
        {
            // Each required setting is checked in turn and the first missing one throws, so a
            // configuration with several gaps reports only the earliest.
            if (string.IsNullOrEmpty(configuration.WebService))
            {
                throw new ApplicationException("Invalid KA Runbook Management configuration: Web Service URL not specified.");
            }

            if (string.IsNullOrEmpty(configuration.Username))
            {
                throw new ApplicationException("Invalid KA Runbook Management configuration: Username not specified.");
            }

            if (string.IsNullOrEmpty(configuration.Password))
            {
                throw new ApplicationException("Invalid KA Runbook Management configuration: Password not specified.");
            }

            if (string.IsNullOrEmpty(configuration.Domain))
            {
                throw new ApplicationException("Invalid KA Runbook Management configuration: Domain not specified.");
            }
        }
        
        const string ProductKeyX86 = "2A56CC99-C65D-4654-B8F7-6C7002E6D370";
        const string ProductKeyX64 = "EFCF9617-1901-40B0-880E-1DAD48812534";
        private const string ProductKey = ProductKeyX64;        
        private static readonly System.DateTime BuildDate = new DateTime(2022, 10, 11);

        /// <summary>
        /// Runs first in Execute with the x64 product key and the build date, so if the validator
        /// throws, no configuration is read and no connection is made.
        /// </summary>
        private void ValidateLicense()
        {
            var licenseValidator = new LicenseValidator();
            licenseValidator.Validate(ProductKey, BuildDate);
        }
    }
}
