/*
 * Defines the activity that retrieves runbooks and publishes how many it found, exposing each
 * runbook as correlated RunbookData.
 */
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities
{
    /// <summary>
    /// Event segment to get runbooks from SCO
    /// </summary>
    [Activity("Get Runbooks", ShowFilters = true, ShowInputs = false)]
    public class GetRunbooksActivity : RunbookManagementActivity
    {
        [ActivityOutput("Runbook Count", "The number of runbooks that were retrieved")]
        public int RunbookCount { get; private set; }

        protected override void Design(IDesignContext context)
        {
            // Both path inputs are optional, so leaving them empty is valid at design time;
            // retrieval itself is left to the execution context.
            context.AddInput("Path").NotRequired();
            context.AddInput("Folder Path").NotRequired();

            context.AddCorrelatedData(typeof(RunbookData));
        }

        protected override void Execute(IExecutionContext context)
        {            
            RunbookCount = context.GetRunbooks();
        }
    }
}
