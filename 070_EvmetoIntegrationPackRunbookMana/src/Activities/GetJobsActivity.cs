/*
 * Defines the activity that retrieves runbook jobs and publishes how many it found, exposing each
 * job as correlated JobData. At design time it offers ordering inputs only when the connection
 * uses the REST API rather than the legacy one. Execution hands all retrieval to the execution
 * context.
 */
using System;
using System.Collections;
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities
{
    [Activity("Get Runbook Jobs", ShowFilters = true, ShowInputs = false)]
    public class GetJobsActivity : RunbookManagementActivity
    {
        /// <summary>
        /// Choices for the Order By list browser; the default set below, Created, is one of them.
        /// </summary>
        public static IEnumerable OrderByOptions = new System.Collections.Generic.List<String>
        {
            "Created",
            "Last Modified Time",
            "Status"
        };

        [ActivityOutput("Job Count", "The number of runbook jobs that were retrieved")]
        public int JobCount { get; private set; }

        protected override void Design(IDesignContext context)
        {
            // Under the legacy API these two inputs are never added, so only the correlated job
            // data is declared.
            if (!Connection.UseLegacyApi)
            {
                context.AddInput("Order By").WithListBrowser(OrderByOptions).WithDefaultValue("Created").NotRequired();
                context.AddInput("Descending").WithBooleanBrowser().WithDefaultValue("False").NotRequired();
            }

            context.AddCorrelatedData(typeof(JobData));
        }

        protected override void Execute(IExecutionContext context)
        {
            JobCount = context.GetJobs();
        }
    }
}
