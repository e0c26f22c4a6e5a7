/*
 * Base for the Salesforce Orchestrator activities: on every call it builds a fresh chain of
 * Salesforce service, schema provider and data provider from Config, wraps them in a context, and
 * hands that context to the subclass's abstract Design or Execute. Design and Redesign build the
 * chain with a logger that discards output, and they catch every exception and show it in an error
 * dialog. Execute first checks the license and the required credentials, then builds the chain
 * with a logger that writes to the activity response. Any exception from Execute propagates to the
 * host. No service or provider is kept between calls.
 */
using System;
using System.Windows.Forms;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Salesforce.Activities
{
    /// <summary>
    /// Salesforce service integration activity
    /// </summary>
    public abstract class ActivityBase : IActivityWithRedesign
    {
        private const string ProductKeyX86 = "EC147263-DB32-4CF8-81AD-2F15B1A44C57";
        private const string ProductKeyX64 = "9C72E383-077C-4B10-A333-2E3F36D2233C";

        /// <summary>
        /// The x64 key is the one passed to the license validator.
        /// </summary>
        private const string ProductKey = ProductKeyX64;

        /// <summary>
        /// Computed once when the type initializes and passed with ProductKey to
        /// LicenseValidator.Validate.
        /// </summary>
        private static readonly DateTime BuildDate = new DateTime(2025, 8, 13).AddDays(7);

        /// <summary>
        /// Source name given to the execution logger.
        /// </summary>
        private const string EvmetoSalesforceIp = "Evmeto.Salesforce.IP";

        /// <summary>
        /// Design the activity
        /// </summary>
        /// <param name="designer">The designer interface</param>
        public void Design(IActivityDesigner designer)
        {
            try 
	        {	        
                // There is no activity response at design time, so the logger wraps the null
                // activity logger.
                var tmpLogger = new Logger(NullActivityLogger.Instance);
                var tmpService = CreateService(tmpLogger);
                // The schema provider depends on the service, and the data provider depends on
                // both, so this construction order is required.
                var tmpSchemaProvider = new SchemaProvider(tmpService, Config.StorageConfig, tmpLogger);
                var tmpDataProvider = new DataProvider(tmpService, tmpSchemaProvider, Config.StorageConfig, tmpLogger);
                // A null redesign request is what tells the context this is the initial design,
                // not a redesign.
                var tmpContext = new DesignContext(designer, null, tmpService, tmpSchemaProvider, tmpDataProvider);

                Design(tmpContext);
	        }
	        catch (Exception e)
	        {
                // Any failure, including one from the service or the subclass Design, is shown and
                // swallowed, so Design itself never throws.
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
	        }
            
        }

        /// <summary>
        /// Redesign the activity
        /// </summary>
        /// <param name="designer">The designer interface</param>
        /// <param name="request">The redesign request</param>
        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                var tmpLogger = new Logger(NullActivityLogger.Instance);
                var tmpService = CreateService(tmpLogger);
                var tmpSchemaProvider = new SchemaProvider(tmpService, Config.StorageConfig, tmpLogger);
                var tmpDataProvider = new DataProvider(tmpService, tmpSchemaProvider, Config.StorageConfig, tmpLogger);
                // The request is passed through so the subclass can read the inputs already
                // chosen, such as the object type.
                var tmpContext = new DesignContext(designer, request, tmpService, tmpSchemaProvider, tmpDataProvider);

                Design(tmpContext);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Design the activity
        /// </summary>
        /// <param name="ctx">The design context</param>
        protected abstract void Design(IDesignContext ctx);

        /// <summary>
        /// Execute the activity
        /// </summary>
        /// <param name="activityRequest">The execution request</param>
        /// <param name="activityResponse">The execution response</param>
        public void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // The license and the credentials are checked before any service is created; either
            // check throws straight out of Execute.
            ValidateLicense();

            ValidateConfig();

            // Unlike design time, log output goes to the activity response under the
            // EvmetoSalesforceIp source.
            var logger = new Logger(activityResponse, EvmetoSalesforceIp);
            var service = CreateService(logger);
            var schemaProvider = new SchemaProvider(service, Config.StorageConfig, logger);
            var dataProvider = new DataProvider(service, schemaProvider, Config.StorageConfig, logger);

            var ctx = CreateExecuteContext(activityRequest, activityResponse, logger, service, schemaProvider, dataProvider);

            logger.LogInfo("Execute activity start");

            // If the subclass throws, the end message is never logged.
            Execute(ctx);

            logger.LogInfo("Execute activity end");
        }
        
        /// <summary>
        /// Execute the activity
        /// </summary>
        /// <param name="ctx">The execute context</param>
        protected abstract void Execute(IExecuteContext ctx);

        private SalesforceService CreateService(ILogger logger)
        {
            // TLS 1.2 is ORed into the process-wide protocol set, so protocols already enabled
            // stay on; repeating this on every call changes nothing after the first.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

            return new SalesforceService(Config.ServiceConfig, logger);
        }

        private void ValidateConfig()
        {
            // Only the client id and secret are required; the labels given here are the names that
            // appear in the error.
            ValidateRequiredConfigProperty("Consumer Key", Config.ClientId);
            ValidateRequiredConfigProperty("Consumer Secret", Config.ClientSecret);
        }

        protected IExecuteContext CreateExecuteContext(IActivityRequest request, IActivityResponse response, ILogger logger, ISalesforceService service, ISchemaProvider schemaProvider, IDataProvider dataProvider)
        {
            return new ExecuteContext(request, response, logger, service, schemaProvider, dataProvider);
        }

        /// <summary>
        /// Static so it needs no Config; it throws if validation fails.
        /// </summary>
        protected static void ValidateLicense()
        {
            var validator = new LicenseValidator();

            validator.Validate(ProductKey, BuildDate);
        }

        private static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
        {
            // Both null and an empty string count as missing.
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
            }
        }

        /// <summary>
        /// Configuration object
        /// </summary>
        [ActivityConfiguration]
        public SalesforceConfiguration Config { get; set; }
    }
}
