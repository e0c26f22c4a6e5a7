/*
 * Defines an Orchestrator SCCM activity whose Task input picks an operation, then hands both
 * design and execution to the command object that CommandFactory builds from that task name.
 * Execution goes through a remote PowerShell gateway built from Configuration. Before the command
 * runs, it imports the Configuration Manager module and changes to the configured drive.
 */
using System.Globalization;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands;
using Strings = Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Sccm;
using IActivityLogger = Evmeto.Common.Integration.Activity.Log.IActivityLogger;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Activities
{
  [Activity("SCCM", ShowInputs = true, ShowFilters = true)]
  public class SccmActivity : ActivityBase
  {
    [ActivityOutput("Task", "SCCM task that was executed")]
    public string Task { get; set; }

    [ActivityConfiguration]
    [ActivityOutput]
    public SccmConfiguration Configuration { get; set; }

    protected override void Design(IDesignContext ctx)
    {
      ctx
        .DesignInput("Task")
        .AsString()
        .WithListBrowser(Strings.Sccm.Display.TaskOptions.List)
        .WithDefaultValue("Create Software Update Group")
        .WithRedesign();

      // Falls back to the same default the input declares, so a fresh activity still designs the
      // Create Software Update Group command.
      Task = ctx.ContainsInput("Task") ? ctx["Task"].AsString() : "Create Software Update Group";

      CommandFactory.CreateCommand("SCCM", Task).Design(ctx);
    }

    protected override void Execute(IExecuteContext ctx)
    {
      // Takes SMS_ADMIN_UI_PATH, drops its last five characters and appends
      // ConfigurationManager.psd1, then imports that module and changes to the drive. Single
      // quotes in Drive are doubled, so O'K becomes 'O''K', and a null Drive becomes an empty
      // name.
      ctx.PsGateway.ExecuteScript(string.Format(CultureInfo.InvariantCulture, "$sccmModulePath = {0};Import-Module $sccmModulePath;CD '{1}:';", "($Env:SMS_ADMIN_UI_PATH.Substring(0,$Env:SMS_ADMIN_UI_PATH.Length-5) + '\\ConfigurationManager.psd1')", (Configuration.Drive ?? string.Empty).Replace("'", "''")));

      Task = ctx.GetInputValue<string>(nameof(Task));
      CommandFactory.CreateCommand("SCCM", Task).Execute(ctx);
    }

    /// <summary>
    /// The timeout seconds become milliseconds here, so 60 gives 60000.
    /// </summary>
    protected override IPsGateway CreatePsGateway(IActivityLogger logger) => PsGatewayFactory.CreateRemoteGateway(PsConnectionInfo.Create(Configuration.Server, Configuration.Port, Configuration.User, Configuration.Password, "WSMAN", "Credssp", Configuration.UseSsl, Configuration.SkipCaCheck, Configuration.SkipCnCheck, Configuration.SkipRevocationCheck, Configuration.OpenTimeoutSeconds * 1000, shellUri: "http://schemas.microsoft.com/powershell/Microsoft.PowerShell32"), logger, null, null);
  }
}
