/*
 * Activity that runs one named Exchange task chosen from a list. At design time it reads the
 * selected task, defaulting to Enable Mailbox Litigation Hold, and lets the matching command add
 * its own inputs. At run time the base class calls CreatePsGateway, which validates the
 * configuration and returns an Exchange Online gateway. Execute then hands the context to the
 * command for the task.
 */
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities
{
    [Activity("Run Exchange Task", ShowInputs = true, ShowFilters = true)]
    public class RunExchangeTask : ActivityBasePs
    {
        /// <summary>
        /// Lowest accepted Connect Retry Interval, in seconds. Smaller values fail validation
        /// before any connection is made.
        /// </summary>
        private const int MinRetryInterval = 15;
        
        [ActivityOutput(outputName: "Task", description: "Task that was executed")]
        public string Task { get; set; }

        [ActivityConfiguration]
        [ActivityOutput]
        public ExchangeConfiguration Configuration { get; set; }

        protected override void Design(IDesignContext ctx)
        {
            // WithRedesign makes a change of task trigger Redesign. Redesign calls Design again,
            // so the command for the new task can lay out its inputs.
            ctx.DesignInput("Task")
                .AsString()
                .WithListBrowser(ExchangeTaskOptions.List)
                .WithDefaultValue("Enable Mailbox Litigation Hold")
                .WithRedesign();

            // Reads the current choice when the input already exists, as during redesign.
            // Otherwise it uses the same default as the input.
            Task = ctx.ContainsInput("Task") ? ctx["Task"].AsString() : "Enable Mailbox Litigation Hold";

            CommandFactory
                .CreateCommand("Exchange", Task)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            Task = ctx.GetInputValue<string>("Task");

            CommandFactory
                .CreateCommand("Exchange", Task)
                .Execute(ctx);
        }

        protected override IPsGateway CreatePsGateway(IActivityLogger logger)
        {
            // Validation runs here, before the base class opens the runspace, so missing settings
            // fail without any remote call.
            Validate(Configuration);            

            return new ExchangeOnlineGateway(Configuration, logger);
        }
        
        private static void Validate(ExchangeConfiguration configuration)
        {
            ValidateRequiredConfigurationProperty("Exchange Admin User", configuration.ExchangeAdminUser);
            ValidateRequiredConfigurationProperty("Exchange Admin Password", configuration.ExchangeAdminPassword);

            // WinRm
            ValidateRequiredConfigurationProperty("WinRM Server", configuration.WinRmServer);
            ValidateRequiredConfigurationProperty("WinRM User", configuration.WinRmUser);
            ValidateRequiredConfigurationProperty("WinRM Password", configuration.WinRmPassword);

            // interval for retry
            if (configuration.ConnectRetryIntervalSeconds < MinRetryInterval)
                throw ExceptionFactory.ConfigurationValueTooSmallException("Connect Retry Interval (seconds)", MinRetryInterval);
        }
    }
}
