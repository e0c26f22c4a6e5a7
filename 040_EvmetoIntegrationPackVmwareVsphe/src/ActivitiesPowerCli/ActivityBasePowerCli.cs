/*
 * Base for PowerCLI-backed Orchestrator activities. It turns the framework's Design, Redesign and
 * Execute calls into calls on a subclass's context-based Design and Execute, and adds a shared
 * "Configuration" input to every design. At run time it validates licence and configuration and
 * builds a logger. It then opens a local PowerShell gateway for the length of the call and
 * resolves vSphere or vROps connection details from the chosen configuration name before handing
 * control to the subclass. The subclass supplies its configuration object, its validation and the
 * names offered in the Configuration list.
 */
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities;
using Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
    public abstract class ActivityBasePowerCli :
        ActivityBaseCommon
    {
        protected ActivityBasePowerCli()
        {
        }

        #region Abstract methods

        /// <summary>
        /// Each subclass returns its configuration object here; the base reads its
        /// ConfigurationFilePath for every context and tests its runtime type to decide which
        /// connection info to load.
        /// </summary>
        protected abstract PowerCliConfigurationCommon CommonConfig
        {
            get; 
        }

        protected abstract void Design(IDesignContextPowerCli ctx);
        protected abstract void Execute(IExecuteContextPowerCli ctx);
        protected abstract void ValidateConfig();

        /// <summary>
        /// Names offered in the list browser of the Configuration input at design time.
        /// </summary>
        protected abstract IEnumerable<string> ConfigurationNames { get; }

        #endregion

        #region Public methods

        public override void Design(IActivityDesigner designer)
        {
            try
            {
                var ctx = new DesignContextPowerCli(designer, null, CommonConfig.ConfigurationFilePath);
                Design(ctx);
                // Called after the subclass's own Design, so the Configuration input is declared
                // last.
                this.DesignConfiguration(ctx);
            }
            catch (Exception ex)
            {
                // Design-time errors are shown in a message box instead of being rethrown to the
                // designer host.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override void Redesign(IActivityDesigner designer, IRedesignRequest redesign)
        {
            try
            {
                // Same steps as Design, except that the redesign request is passed to the context
                // instead of null.
                var ctx = new DesignContextPowerCli(designer, redesign, CommonConfig.ConfigurationFilePath);
                Design(ctx);
                DesignConfiguration(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // All three checks run before the logger and gateway exist, so a failed check leaves
            // no gateway to dispose.
            ValidateLicense();
            ValidateCommonConfig();
            ValidateConfig();

            var logger = CreateActivityLogger(response);

            // The using block disposes the gateway even when the subclass's Execute throws; in
            // that case the end message is not logged.
            using (IPsGateway gateway = CreatePsGateway(logger))
            {
                var ctx = new ExecuteContextPowerCli(request, response, logger, gateway, CommonConfig.ConfigurationFilePath);

                // Both configuration classes derive from PowerCliConfigurationCommon and neither
                // from the other, so at most one of these branches fills in connection info.
                if (CommonConfig is VsphereScriptConfiguration)
                {
                    ctx.VsphereConnectionInfo = this.GetVsphereConnectionInfo(ctx);
                }

                if (CommonConfig is VropsScriptConfiguration)
                {
                    ctx.VropsConnectionInfo = GetVropsConnectionInfo(ctx);
                }
                
                logger.LogInfo("Execute activity start");
                Execute(ctx);
                logger.LogInfo("Execute activity end");
            }
        }

        #endregion

        #region Private and protected methods

        private void DesignConfiguration(IDesignContextPowerCli ctx)
        {
            // Optional string input; when it is left empty, the vSphere provider falls back to the
            // unnumbered default connection set.
            ctx.DesignInput("Configuration").
                AsString().
                WithListBrowser(ConfigurationNames).
                NotRequired();
            
        }

        private IPsGateway CreatePsGateway(ILogger logger)
        {
            // Relies on CreateActivityLogger returning an ActivityLogger; any other ILogger makes
            // this cast throw.
            var powerCliLogger = ((ActivityLogger)logger).InternalLogger;
            return PsGatewayFactory.CreateLocalGateway(powerCliLogger, (ICollection<string>)null, (ICollection<string>)null);
        }

        private VsphereConnectionInfo GetVsphereConnectionInfo(IExecuteContextPowerCli ctx)
        {
            var configName = ctx.GetInputValue("Configuration").AsString();
            var configProvider = new VsphereConnectionInfoProvider(CommonConfig as VsphereScriptConfiguration);
            return configProvider.GetConnectionInfo(configName);
        }

        private VropsConnectionInfo GetVropsConnectionInfo(IExecuteContextPowerCli ctx)
        {
            var configName = ctx.GetInputValue("Configuration").AsString();
            var configProvider = new VropsConnectionInfoProvider(CommonConfig as VropsScriptConfiguration);
            return configProvider.GetConnectionInfo(configName);
        }

        private void ValidateCommonConfig()
        {
            // Only the file path is checked here; activity-specific fields are left to the
            // subclass's ValidateConfig.
            ValidateRequiredConfigProperty("Configuration File Path", CommonConfig.ConfigurationFilePath);
        }

        #endregion
    }
}
