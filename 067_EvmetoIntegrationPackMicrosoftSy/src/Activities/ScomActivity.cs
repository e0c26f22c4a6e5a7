/*
 * Defines the SCOM activity. It picks a task by name and delegates both design and execution to
 * the command that CommandFactory returns for the "SCOM" group and that task, running against a
 * local PowerShell gateway.
 */
using Evmeto.Common.PowerShellFramework;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Common.PowerShellFramework.PsGateway;
using IActivityLogger = Evmeto.Common.Integration.Activity.Log.IActivityLogger;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Activities
{
    /// <summary>
    /// Connection settings exposed as configuration; Password is marked password-protected and,
    /// unlike the other two, is not also declared as an output.
    /// </summary>
    [ActivityData("SCOM Configuration")]
    public class ScomConfiguration
    {
        [ActivityInput("Computer Name"), ActivityOutput("Computer Name")]
        public string Server { get; set; }

        [ActivityInput("SCOM User"), ActivityOutput("SCOM User")]
		public string User { get; set; }

        [ActivityInput("SCOM User Password", PasswordProtected = true)]
        public string Password { get; set; }
    }

	[Activity("SCOM", ShowInputs = true, ShowFilters = true)]
	public class ScomActivity : ActivityBase
	{
		[ActivityOutput("Task", "SCOM task that was executed")]
		public string Task { get; set; }
        
        [ActivityConfiguration, ActivityOutput]
        public ScomConfiguration Configuration { get; set; }

		protected override void Design(IDesignContext ctx)
		{
			// WithRedesign makes a change of Task redesign the activity, so the command's own
			// inputs follow the chosen task.
			ctx.DesignInput("Task").AsString().WithListBrowser(Strings.Scom.Display.TaskOptions.List).WithDefaultValue("Start Task").WithRedesign();
			// Falls back to "Start Task", matching the designed default, when no Task input is set
			// yet.
			Task = ctx.ContainsInput("Task") ? ctx["Task"].AsString() : "Start Task";

		    CommandFactory
                .CreateCommand("SCOM", Task)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
		{
            // Loads the OperationsManager module through the same gateway the command later
            // receives in ctx, before the command runs.
            ctx.PsGateway.ExecuteScript("Import-Module OperationsManager");

            // At run time the task comes from the request input, not from the value stored during
            // design.
            Task = ctx.GetInputValue<string>("Task");

            CommandFactory
                .CreateCommand("SCOM", Task)
                .Execute(ctx);
		}

        protected override IPsGateway CreatePsGateway(IActivityLogger logger)
        {
            return PsGatewayFactory.CreateLocalGateway(logger, null, null);
        }
    }
}
