/*
 * Connects Orchestrator's activity lifecycle to per-activity commands. At design time, Design and
 * Redesign build a DesignContext and let the subclass declare its inputs. They then append a
 * shared optional "Configuration" input, and any exception is shown in a message box instead of
 * being rethrown. At run time, Execute validates the license and settings, builds a logger and an
 * ExecuteContext, and resolves connection settings from the chosen configuration name. It then
 * opens a VsphereService that lives only for the subclass's Execute call.
 */
using System;
using System.Windows.Forms;
using Evmeto.Common.Integration.Activity;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

using Microsoft.SystemCenter.Orchestrator.Integration;



using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    public abstract class ActivityBase : ActivityBaseCommon
    {
        /// <summary>
        /// The connection settings shared by every activity. Both the design-time name list and the
        /// run-time credential lookup read them.
        /// </summary>
        [ActivityConfiguration]
        public VsphereConfiguration Config { get; set; }

        public override void Design(IActivityDesigner designer)
        {
            try
            {
                // There is no redesign request on the first design, so null is passed.
                var ctx = new DesignContext(designer, null);
                Design(ctx);

                // Runs after the subclass's inputs, so the Configuration input is added after
                // them.
                DesignConfiguration(ctx);
            }
            catch (Exception ex)
            {
                // Errors reach the designer user as a dialog, and Design itself returns normally.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override void Redesign(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            try
            {
                var ctx = new DesignContext(designer, redesignRequest);
                Design(ctx);

                DesignConfiguration(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected abstract void Design(IDesignContext ctx);

        public override void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // Both checks run before the logger exists, so their failures are not written through
            // it.
            ValidateLicense();
            ValidateConfig();

            var logger = CreateActivityLogger(activityResponse);

            var executeContext = CreateExecuteContext(activityRequest, activityResponse, logger);

            var serviceConfig = GetServiceConfig(executeContext);

            // The using block disposes the service even when the command throws. Execute has no
            // catch, so those errors propagate to its caller.
            using (var vsphereService = new VsphereService(serviceConfig, logger, true))
            {
                // The context must receive the service before the command runs, because the
                // command is given only the context.
                executeContext.Initialize(vsphereService);
                logger.LogInfo("Execute activity start");

                Execute(executeContext);

                logger.LogInfo("Execute activity end");
            }
        }

        protected abstract void Execute(IExecuteContext ctx);

        private void DesignConfiguration(IDesignContext ctx)
        {
            var configNames = GetConfigurationNames(Config);

            ctx.DesignInput("Configuration").AsString()
                .WithListBrowser(configNames)
                .NotRequired();
        }

        private static System.Collections.Generic.IEnumerable<string> GetConfigurationNames(VsphereConfiguration config)
        {
            var configHelper = new VsphereServiceConfigProvider(config);
            return configHelper.GetConfigNames();
        }

        private void ValidateConfig()
        {
            var configValidator = new VsphereConfigurationValidator(Config);
            configValidator.ValidateConfig();
        }

        private IExecuteContext CreateExecuteContext(IActivityRequest request, IActivityResponse response, ILogger logger)
        {
            return new ExecuteContext(request, response, logger);
        }

        private VsphereServiceConfig GetServiceConfig(IExecuteContext ctx)
        {
            // An empty name makes the provider fall back to the unnumbered default settings.
            string configName = ctx.GetInputValue("Configuration").AsString();
            VsphereServiceConfigProvider configProvider = new VsphereServiceConfigProvider(Config);
            return configProvider.GetServiceConfig(configName);
        }
    }
}
