/*
 * Orchestrator activity "Run vSphere Script" that plugs a vSphere configuration into the PowerCLI
 * base and hands both design and execution to a command obtained from CommandFactory under the
 * same name.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
    [Activity("Run vSphere Script")]
    public class RunVsphereScript :
        ActivityBasePowerCli
    {
        #region Configuration data

        [ActivityConfiguration]
        public VsphereScriptConfiguration VsphereConfig { get; set; }

        protected override PowerCliConfigurationCommon CommonConfig
        {
            // The base class reads this for the configuration file path and to recognise the
            // vSphere branch when loading connection info.
            get { return this.VsphereConfig; }
        }

        #endregion

        #region Override methods

        protected override void Design(IDesignContextPowerCli ctx)
        {
            // A fresh command is created on each call, so Design and Execute share no command
            // state.
            var command = CommandFactory.CreateCommandPowerCli(
                "Run vSphere Script", null);

            command.Design(ctx);
        }

        protected override void Execute(IExecuteContextPowerCli ctx)
        {
            var command = CommandFactory.CreateCommandPowerCli(
                "Run vSphere Script", null);

            command.Execute(ctx);
        }

        protected override void ValidateConfig()
        {
            var validator = new VsphereScriptConfigurationValidator(this.VsphereConfig);
            validator.ValidateConfig();
        }

        protected override IEnumerable<string> ConfigurationNames
        {
            get
            {
                // Names come from the vSphere connection sets and fill the base's Configuration
                // list browser.
                var configProvider = new VsphereConnectionInfoProvider(this.VsphereConfig);
                return configProvider.GetConfigNames();
            }
        }

        #endregion
    }
}
