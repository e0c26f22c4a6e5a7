/*
 * Bridges Orchestrator's activity entry points to each activity's own Design and Execute
 * overrides. Design and Redesign build a service with a no-op logger and a DesignContext, then
 * call the abstract Design; any exception there is shown in a dialog instead of being thrown.
 * Execute first runs the license and configuration checks. It then builds a logger bound to the
 * activity response, an IvantiService from Config and an ExecuteContext, and wraps the abstract
 * Execute in start and end log lines. Every path reads Config, so it must be populated before any
 * entry point runs.
 */
using System;
using System.Windows.Forms;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Domain;
using Evmeto.IntegrationPack.Ivanti.Publisher;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        private const string LicenseProductKey = "031B06D9-2882-4E38-8B98-B7353D6F1E19";
        private static readonly DateTime BuildDate = new DateTime(2022, 3, 22);

        protected abstract void Design(IDesignContext ctx);

        protected abstract void Execute(IExecuteContext ctx);

        [ActivityConfiguration]
        public IvantiServiceManagerConfiguration Config { get; set; }

        /// <summary>
        /// Design differs from Redesign only in passing a null request, and both end in the same
        /// abstract Design, so subclasses handle first design and redesign through one override.
        /// </summary>
        public void Design(IActivityDesigner designer)
        {
            try
            {
                var logger = new Logger(NullActivityLogger.Instance);
                var svc = NewService(logger);
                var ctx = new DesignContext(designer, null, svc, Config.ConfigFilePath);
                Design(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{ex.Message}. Stack Trace: {ex.StackTrace}", "Design Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                var logger = new Logger(NullActivityLogger.Instance);
                var svc = NewService(logger);
                var ctx = new DesignContext(designer, request, svc, Config.ConfigFilePath);
                Design(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{ex.Message}. Stack Trace: {ex.StackTrace}", "Redesign Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// There is no try/catch here, so exceptions from validation or from the subclass propagate
        /// to Orchestrator, and the end log line is then skipped.
        /// </summary>
        public void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            ValidateLicense();
            ValidateConfig();
            var logger = new Logger(activityResponse, "Evmeto.IntegrationPack.Ivanti");
            var svc = NewService(logger);
            var ctx = new ExecuteContext(activityRequest, activityResponse, logger, svc, Config.ConfigFilePath);

            logger.LogInfo("Execute activity start");
            Execute(ctx);
            logger.LogInfo("Execute activity end");
        }

        private static void ValidateLicense() => new LicenseValidator()
            .Validate(LicenseProductKey, BuildDate);

        private void ValidateConfig()
        {
        }

        private IvantiService NewService(ILogger logger) => new IvantiService(Config.ServiceConfig, logger);
    }
}
