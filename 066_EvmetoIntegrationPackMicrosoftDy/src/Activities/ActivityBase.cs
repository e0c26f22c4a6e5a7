/*
 * Wraps each Orchestrator activity so that design, redesign and execution all run against a
 * DynamicsService built from the activity configuration and disposed when the call ends. Design
 * and Redesign share one path: a DesignContext over a null activity logger is handed to the
 * subclass's Design. They differ only in whether a redesign request is passed, and both show
 * errors in a message box instead of throwing. Execute checks the license, then the configuration,
 * before creating any service, and lets its exceptions reach the caller.
 */
using System;
using System.Windows.Forms;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Strings;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Only used as the second argument to the license check.
        /// </summary>
        private static readonly DateTime BuildDate = new DateTime(2024, 5, 16).AddDays(7);

        private const string ProductKeyX86 = "8CA0471F-5C3F-440A-B27C-7F7FA735FAFE";
        private const string ProductKeyX64 = "F6EF85DE-1EDA-467E-AC99-B3D845DACB31";
        private const string ProductKey = ProductKeyX64;

        protected abstract void Design(IDesignContext ctx);
        protected abstract void Execute(IExecuteContext ctx);

        /// <summary>
        /// Design, Redesign and Execute all read this to build the service and to validate
        /// settings.
        /// </summary>
        [ActivityConfiguration]
        public MicrosoftDynamicsConfiguration Config { get; set; }

        public void Design(IActivityDesigner designer)
        {
            try
            {
                var logger = new Logger(NullActivityLogger.Instance);
                using (var service = NewDynamicsService(logger))
                {
                    var ctx = new DesignContext(designer, null, service, Config.ConfigFilePath);
                    Design(ctx);
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps a failing service or design step from escaping into the
                // designer; the message and stack trace are shown instead.
                MessageBox.Show(ex.Message + ". Stack Trace: " + ex.StackTrace, "Design Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private DynamicsService NewDynamicsService(ILogger logger)
        {
            return new DynamicsService(Config.ServiceConfig, logger, Display.ReservedOrchestratorOutputs);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                var logger = new Logger(NullActivityLogger.Instance);
                using (var service = NewDynamicsService(logger))
                {
                    // Same as Design except that the redesign request is passed into the context
                    // rather than null.
                    var ctx = new DesignContext(designer, request, service, Config.ConfigFilePath);
                    Design(ctx);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ". Stack Trace: " + ex.StackTrace, "Redesign Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // Both checks run before the logger and service exist, so a failure throws with
            // nothing logged and no connection made.
            ValidateLicense();
            ValidateConfig();

            var logger = new Logger(activityResponse, "Evmeto.IntegrationPack.Microsoft.Dynamics");

            using (var service = NewDynamicsService(logger))
            {
                var ctx = new ExecuteContext(activityRequest, activityResponse, logger, service);

                logger.LogInfo("Execute activity start");
                // Subclass errors propagate, so the end message is logged only on a normal return;
                // the using block still disposes the service.
                Execute(ctx);
                logger.LogInfo("Execute activity end");
            }
        }

        private void ValidateConfig()
        {
            // With no direct service URL, all four discovery settings become required. For
            // example, an empty ServiceUrl with an empty Password throws for "Password", while a
            // set ServiceUrl skips these checks. Checks stop at the first missing value.
            if (Config.ServiceUrl.IsNullOrEmpty())
            {
                ValidateRequiredConfigProperty("Discovery Service URL", Config.DiscoveryServiceUrl);
                ValidateRequiredConfigProperty("User Name", Config.UserName);
                ValidateRequiredConfigProperty("Password", Config.Password);
                ValidateRequiredConfigProperty("Organization Unique Name", Config.OrganizationUniqueName);
            }

            // These three are required on either route.
            ValidateRequiredConfigProperty("Client ID", Config.ClientId);
            ValidateRequiredConfigProperty("Client Secret", Config.ClientSecret);
            ValidateRequiredConfigProperty("Configuration File Path", Config.ConfigFilePath);
        }

        protected static void ValidateLicense()
        {
            var validator = new LicenseValidator();
            validator.Validate(ProductKey, BuildDate);
        }

        private static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
        {
            // Null and empty are treated alike; the display name given is what the exception
            // reports.
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
            }
        }
    }
}
