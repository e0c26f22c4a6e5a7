/*
 * Shared base for the activities: it turns Orchestrator's design, redesign and execute callbacks
 * into context objects and passes them to each subclass's abstract Design and Execute overrides.
 * Each callback builds a Logger and a SolarWindsService from Config.ServiceConfig and wraps them
 * in a context with Config.ConfigFilePath. The service is disposed when the override returns.
 * Design and Redesign differ only in the redesign request they pass, and both show any exception
 * in a message box. Execute first checks the licence and the required settings, and lets
 * exceptions reach its caller.
 */
using System;
using System.Windows.Forms;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
	{
        /// <summary>
        /// Orchestrator fills this from the activity's configuration. Every callback reads it, so
        /// it must be set before Design, Redesign or Execute runs.
        /// </summary>
        [ActivityConfiguration]
        public SolarWindsConfig Config { get; set; }

        private const string ProductKeyX86 = @"82D10170-0354-43EC-AEDC-05FFD26B79B9"; // Integration Pack 2.2 x86
        private const string ProductKeyX64 = @"AC034F4F-4108-4D5A-9C6A-D5FD8D4D134C"; // Integration Pack 2.2 x64
        /// <summary>
        /// This key is handed to LicenseValidator.Validate together with BuildDate.
        /// </summary>
        private const string ProductKey = ProductKeyX64;

        private static readonly DateTime BuildDate = new DateTime(2026, 6, 2).AddDays(7);

        protected abstract void Design(IDesignContext ctx);
        protected abstract void Execute(IExecuteContext ctx);

        public void Design(IActivityDesigner designer)
        {
            try
            {
                // Design time has no activity response to log to, so the logger writes to the null
                // activity logger.
                var logger = new Logger(NullActivityLogger.Instance);

                using (var service = new SolarWindsService(Config.ServiceConfig, logger))
                {
                    var ctx = new DesignContext(designer, null, service, Config.ConfigFilePath);
                    Design(ctx);
                }
            }
            catch (Exception e)
            {
                // Design errors go to a dialog that includes the stack trace instead of
                // propagating to the caller.
                MessageBox.Show(e.Message + ". Stack Trace: " + e.StackTrace, @"Design Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                var logger = new Logger(NullActivityLogger.Instance);

                using (var service = new SolarWindsService(Config.ServiceConfig, logger))
                {
                    // Same as Design except that the redesign request is placed in the context.
                    var ctx = new DesignContext(designer, request, service, Config.ConfigFilePath);
                    Design(ctx);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + ". Stack Trace: " + e.StackTrace, @"Redesign Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // Both checks run before SolarWindsService is constructed, and either one throws to
            // stop the activity.
            ValidateLicense();
            ValidateConfig();

            // At run time the log goes through the activity response under this source name, not
            // through the null logger used at design time.
            var logger = new Logger(activityResponse, "Evmeto.IntegrationPack.SolarWinds");

            using (var service = new SolarWindsService(Config.ServiceConfig, logger))
            {
                var ctx = new ExecuteContext(activityRequest, activityResponse, logger, service, Config.ConfigFilePath);

                logger.LogInfo("Execute activity start");
                // If the command throws, the end log line is skipped, but the using block still
                // disposes the service.
                Execute(ctx);
                logger.LogInfo("Execute activity end");
            }
        }

        private void ValidateConfig()
        {
            ValidateRequiredConfigProperty("Server URL", Config.ServerUrl);
            ValidateRequiredConfigProperty("User Name", Config.UserName);
            ValidateRequiredConfigProperty("Password", Config.Password);
            // The int overload treats 0 as missing, so a timeout of 0 is rejected while negative
            // values pass.
            ValidateRequiredConfigProperty("Request Timeout (seconds)", Config.RequestTimeoutSeconds);
        }

        protected static void ValidateLicense()
        {
            var licenseValidator = new LicenseValidator();
            licenseValidator.Validate(ProductKey, BuildDate);
        }

		private static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
		{
			// Null or empty values fail; a whitespace-only value passes.
			if (string.IsNullOrEmpty(propertyValue))
			{
				throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
			}
		}

		private static void ValidateRequiredConfigProperty(string propertyName, int propertyValue)
		{
			if (propertyValue == 0) throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
		}
	}
}
