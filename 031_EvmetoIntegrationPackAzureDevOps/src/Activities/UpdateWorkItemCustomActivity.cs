/*
 * Orchestrator activity for the custom update command. Design hands the command the configured
 * custom file path as a string, or null when none is set. Execution builds a bare command and
 * relies on the base class for client, license check and context.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [Activity("Update Work Item (Custom)", ShowFilters = false, ShowInputs = true)]
    public class UpdateWorkItemCustomActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            // The custom file is used only during design, and may be unset.
            var command = new UpdateWorkItemCustomCommand { CustomConfigFile = this.Configuration.CustomConfigFile?.ToString() };
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new UpdateWorkItemCustomCommand();
            command.Execute(executeContext);
        }
    }
}
