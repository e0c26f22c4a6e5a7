/*
 * Defines the activity that stops a runbook job; it takes a Job ID input, echoes it as an output,
 * and leaves the stop itself to the execution context.
 */
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities
{
    /// <summary>
    /// Event segment to stop a runbook in SCO
    /// </summary>
    [Activity("Stop Runbook", ShowFilters = false)]
    public class StopRunbookActivity : RunbookManagementActivity
    {
        [ActivityInput("Job ID")]
        [ActivityOutput("Job ID", "The unique ID of the Job")]
        public string JobId { get; set; }

        protected override void Execute(IExecutionContext context)
        {
            context.StopRunbook();
        }
    }
}
