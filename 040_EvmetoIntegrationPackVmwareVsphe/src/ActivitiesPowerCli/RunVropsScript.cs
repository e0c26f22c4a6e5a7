/*
 * Defines the "Run vROps Script" activity on the PowerCLI activity base. Design and Execute each
 * ask the command factory for the command registered under the activity name and pass it their
 * context. The base class gets the configuration through CommonConfig, and gets validation and the
 * list of configuration names through helper classes built from the same VropsConfig.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
  [Activity(ActivityName)]
  public class RunVropsScript : ActivityBasePowerCli
  {
    private const string ActivityName = "Run vROps Script";

    [ActivityConfiguration]
    public VropsScriptConfiguration VropsConfig { get; set; }

    /// <summary>
    /// Returning VropsConfig here requires VropsScriptConfiguration to be a
    /// PowerCliConfigurationCommon.
    /// </summary>
    protected override PowerCliConfigurationCommon CommonConfig => VropsConfig;

    protected override void Design(IDesignContextPowerCli ctx)
    {
      // A new command is created on every call, so a command keeps no state between Design and
      // Execute.
      CommandFactory.CreateCommandPowerCli(ActivityName).Design(ctx);
    }

    protected override void Execute(IExecuteContextPowerCli ctx)
    {
      CommandFactory.CreateCommandPowerCli(ActivityName).Execute(ctx);
    }

    protected override void ValidateConfig()
    {
      // Throws on the first required server, user name or password that is empty.
      new VropsScriptConfigurationValidator(VropsConfig).ValidateConfig();
    }

    /// <summary>
    /// Yields the non-empty ConfigurationName values, default set first, then indexes 1 to 9 in
    /// order.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<string> ConfigurationNames => new VropsConnectionInfoProvider(VropsConfig).GetConfigNames();
  }
}
