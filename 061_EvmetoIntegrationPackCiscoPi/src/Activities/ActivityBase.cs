/*
 * Common base for the pack's Orchestrator activities, with a design-time path and a run-time path
 * that both read the Config property the platform fills. Design and Redesign wrap the designer,
 * the optional redesign request and Config.ServiceConfig in a DesignContext and pass it to the
 * subclass's abstract Design; any exception is shown in an error dialog instead of being thrown.
 * Execute first checks the license, then validates Config, then builds a logger, a CiscoPiService
 * and an ExecuteContext, and calls the subclass's abstract Execute between start and end log
 * entries.
 */
using System;
using System.Windows.Forms;

using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Evmeto.Management;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        private const string ProductKeyX86 = "F90ADB99-FE42-40CC-8655-CF31B1696673";
        private const string ProductKeyX64 = "A8AD8EE0-0B88-4A0F-A256-FE081337BF5B";
        private static readonly DateTime BuildDate = new DateTime(2024, 6, 5).AddDays(7);
        private const string ProductKey = ProductKeyX64;

        /// <summary>
        /// Hands the product key and build date to LicenseValidator; Execute calls this before the
        /// configuration checks and before any service is built.
        /// </summary>
        protected static void ValidateLicense()
        {
            var license = new LicenseValidator();
            license.Validate(ProductKey, BuildDate);
        }

        protected abstract void Design(IDesignContext ctx);

        protected abstract void Execute(IExecuteContext ctx);

        [ActivityConfiguration]
        [ActivityOutput]
        public CiscoPiConfiguration Config { get; set; }

        /// <summary>
        /// Config is read without a null check, so a NullReferenceException from it lands in the
        /// error dialog like any other design-time error.
        /// </summary>
        public void Design(IActivityDesigner designer)
        {
            try
            {
                var ctx = new DesignContext(designer, null, Config.ServiceConfig);
                Design(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same as Design, except that the redesign request is passed into the context where Design
        /// passes null.
        /// </summary>
        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                var ctx = new DesignContext(designer, request, Config.ServiceConfig);
                Design(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // License and configuration checks run before the logger exists, so their exceptions
            // leave this method unlogged and no service object is built.
            ValidateLicense();
            ValidateConfig();

            var logger = CreateActivityLogger(activityResponse);
            // The service and the context share this one logger, so service messages and the start
            // and end entries go through the same activity response.
            var service = new CiscoPiService(Config.ServiceConfig, logger);
            var ctx = CreateExecuteContext(activityRequest, activityResponse, logger, service);

            logger.LogInfo("Execute activity start");
            Execute(ctx);
            logger.LogInfo("Execute activity end");
        }

        /// <summary>
        /// Bounds are inclusive: a MaxBatchResults of 50 or 1000 passes, 49 throws ValueTooSmall
        /// and 1001 throws ValueTooLarge. User name and password are checked first, so a missing
        /// one is reported before a bad batch size.
        /// </summary>
        private void ValidateConfig()
        {
            ValidateRequiredConfigProperty("User Name", Config.UserName);
            ValidateRequiredConfigProperty("Password", Config.Password);

            ValidateMinValue("Max Batch Results", Config.MaxBatchResults, 50);
            ValidateMaxValue("Max Batch Results", Config.MaxBatchResults, 1000);
        }

        protected IExecuteContext CreateExecuteContext(IActivityRequest request, IActivityResponse response, IActivityLogger logger, ICiscoPiService service)
        {
            return new ExecuteContext(request, response, logger, service);
        }

        private static IActivityLogger CreateActivityLogger(IActivityResponse response)
        {
            return new ActivityLogger("Evmeto.Cisco.Pi.IP", response);
        }

        /// <summary>
        /// Null and empty strings fail; a value made only of whitespace passes.
        /// </summary>
        private static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
        {
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
            }
        }

        private static void ValidateMinValue(string propertyName, int propertyValue, int minValue)
        {
            if (propertyValue < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(propertyName, minValue);
            }
        }

        private static void ValidateMaxValue(string propertyName, int propertyValue, int maxValue)
        {
            if (propertyValue > maxValue)
            {
                throw ExceptionFactory.ValueTooLargeException(propertyName, maxValue);
            }
        }
    }
}
