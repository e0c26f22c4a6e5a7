/*
 * Base class for Orchestrator activities that work with Autotask. The host calls Design or
 * Redesign to lay out the activity's fields, and Execute to run it. Each public entry point builds
 * a logger, opens an AutotaskService through NewService, and passes both in a context to the
 * subclass's abstract Design or Execute. The service lives for one call only and is disposed when
 * its using block ends. Design-time failures are caught and shown in a message box. Execute checks
 * the license first and lets any exception escape to the host.
 */
using System;
using System.Diagnostics;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationLibrary.Autotask.Service;
using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Context.AutotaskDesigner;
using Evmeto.IntegrationPack.Autotask.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Windows.Forms;
using Evmeto.Management;

namespace Evmeto.IntegrationPack.Autotask.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Built once when the type loads, as a fixed base date plus seven days, and handed to the
        /// license validator together with ProductKey.
        /// </summary>
        private static readonly DateTime BuildDate = new DateTime(2025, 9, 19).AddDays(7);

        // Defines the license activity group products.
        private const string ProductKeyX86 = "PRODUCT-KEY-X86-PLACEHOLDER"; // x86 - 32bit.
        private const string ProductKeyX64 = "PRODUCT-KEY-X64-PLACEHOLDER"; // x64 - 64bit.

        // Defines the product key to use for validation.
        private const string ProductKey = ProductKeyX64;

        /// <summary>
        /// Every entry point and ValidateConfig read this without a null check, so it has to be set
        /// before Design, Redesign or Execute runs.
        /// </summary>
        [ActivityConfiguration]
        public AutotaskConfiguration Config { get; set; }

        /// <summary>
        /// Implemented by each activity. It receives a context holding the designer, the optional
        /// redesign request, the service and the configuration file path.
        /// </summary>
        protected abstract void Design(IDesignContext ctx);

        protected abstract void Execute(IExecuteContext ctx);

        public void Design(IActivityDesigner designer)
        {
            try
            {
                // Design time has no activity response, so log output here is discarded.
                var logger = new Logger(NullActivityLogger.Instance);
                using (var service = NewService(logger))
                {
                    // A null redesign request marks a first design. Redesign passes its request
                    // down the same path.
                    var ctx = new DesignContext(designer, null, service, Config.ConfigFilePath);
                    Design(ctx);
                }
            }
            catch (Exception e)
            {
                // Errors are shown to the user instead of rethrown, so incomplete configuration
                // surfaces here as a dialog with the message and stack trace.
                MessageBox.Show(e.Message + ". Stack Trace: " + e.StackTrace, "Design Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                var logger = new Logger(NullActivityLogger.Instance);

                using (var service = NewService(logger))
                {
                    var ctx = new DesignContext(designer, request, service, Config.ConfigFilePath);
                    Design(ctx);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + ". Stack Trace: " + e.StackTrace, "Redesign Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // Runs before any logger or service exists, so a license failure stops the activity
            // before configuration is checked or a service is created.
            ValidateLicense();

            // Unlike design time, log output here goes to the activity response.
            var logger = new Logger(activityResponse, "Evmeto.IntegrationPack.Autotask");
            using (var service = NewService(logger))
            {
                var ctx = new ExecuteContext(activityRequest, activityResponse, service, logger, Config.ConfigFilePath);
                logger.LogInfo("Execute activity start");
                // If the subclass throws, the end message is not logged, but the using block still
                // disposes the service.
                Execute(ctx);
                logger.LogInfo("Execute activity end");
            }
        }

        private static void ValidateLicense()
        {
            new LicenseValidator().Validate(ProductKey, BuildDate);
        }

        /// <summary>
        /// Checks the four connection settings in order and throws on the first one that is null or
        /// empty, so only one missing setting is reported at a time.
        /// </summary>
        private void ValidateConfig()
        {
            if (string.IsNullOrEmpty(Config.ServerUrl))
            {
                throw new AutotaskDomainException("Configuration property 'Server URL' must be specified.");
            }

            if (string.IsNullOrEmpty(Config.Username))
            {
                throw new AutotaskDomainException("Configuration property 'Username' must be specified.");
            }

            if (string.IsNullOrEmpty(Config.Secret))
            {
                throw new AutotaskDomainException("Configuration property 'Secret' must be specified.");
            }

            if (string.IsNullOrEmpty(Config.ApiIntegrationCode))
            {
                throw new AutotaskDomainException("Configuration property 'API Integration Code' must be specified.");
            }
        }

        private AutotaskService NewService(ILogger logger)
        {
            // Validation runs before the constructor, so every entry point fails on incomplete
            // configuration before a service is built.
            ValidateConfig();
            return new AutotaskService(Config.ServiceConfig, logger);
        }
    }
}
