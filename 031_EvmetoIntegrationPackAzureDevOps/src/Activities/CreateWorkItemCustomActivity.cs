using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    /// <summary>
    /// Like the plain create activity, but reads extra settings from the configured custom file.
    /// </summary>
    [Activity("Create Work Item (Custom)", ShowFilters = false, ShowInputs = true)]
    public class CreateWorkItemCustomActivity : MicrosoftTfsActivityBase
    {
        protected override void Design(IDesignContext designContext)
        {
            // Only design passes the custom file path, which may be unset.
            var command = new CreateWorkItemCustomCommand { CustomConfigFile = this.Configuration.CustomConfigFile?.ToString() };
            command.Design(designContext);
        }

        protected override void Execute(IExecuteContext executeContext)
        {
            var command = new CreateWorkItemCustomCommand();
            command.Execute(executeContext);
        }
    }
}
