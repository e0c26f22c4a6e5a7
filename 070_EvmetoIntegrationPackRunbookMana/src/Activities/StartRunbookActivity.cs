/*
 * Defines the activity that starts a runbook and publishes the resulting job ID. Its inputs depend
 * on earlier choices: Parameter Count and Wait for Completion trigger a redesign, which rebuilds
 * the base inputs, adds one name and value input pair per parameter and, when waiting, adds
 * outputs for the run's result.
 */
using System.Linq;
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Evmeto.IntegrationPack.RunbookManagement.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities
{
    /// <summary>
    /// Event segment to start a runbook in SCO
    /// </summary>
    [Activity("Start Runbook", ShowFilters = false)]
    public class StartRunbookActivity : RunbookManagementActivity
    {
        [ActivityInput("Runbook ID")]
        [ActivityOutput("Runbook ID", "The unique ID of the runbook")]
        public Guid RunbookId { get; set; }

        [ActivityOutput("Job ID", "The unique ID of the job")]
        public Guid JobId { get; private set; }

        protected override void Design(IDesignContext context)
        {
            context.AddInput("Runbook ID");

            // Enumerable.Range(0, 11) yields 0 through 10, so at most ten parameter pairs can be
            // requested.
            var parameterCount = context.AddInput("Parameter Count")
                .WithListBrowser(Enumerable.Range(0, 11))
            .WithRedesign();

            // The default is applied only when no count has been entered yet, so a chosen count is
            // not replaced on redesign.
            if (context.GetInputValue("Parameter Count").IsNullOrEmpty())
            {
                parameterCount.WithDefaultValue(0);
            }

            // On a first design nothing is entered, TryParse fails and leaves false, so the box
            // defaults to False; on redesign the user's choice is carried over as the default.
            bool.TryParse(context.GetInputValue("Wait for Completion").AsString(), out bool waitForCompletion);

            context.AddInput("Wait for Completion")
            .WithBooleanBrowser()
            .WithDefaultValue(waitForCompletion)           
            .WithRedesign();

            context.AddInput("Runbook Server").NotRequired();
        }

        protected override void Redesign(IDesignContext context)
        {
            // Rebuilds the base inputs first so the dynamic inputs and outputs below are added
            // after them.
            Design(context);

            var parameterCount = context.GetInputValue("Parameter Count").AsInt32();

            // The loop is 1-based: a count of 3 adds three name and value pairs numbered 1 to 3,
            // and 0 adds none.
            for (var i = 1; i <= parameterCount; i++)
            {
                context.AddInput(ParameterFormatter.ParameterName(i));
                context.AddInput(ParameterFormatter.ParameterValue(i));
            }
            
            if (context.GetInputValue("Wait for Completion").AsBoolean())
            {
                context.AddOutput("Runbook Server");
                context.AddOutput("Runbook Server ID");
                context.AddOutput("Status");
                context.AddOutput("Return Data");
            }                     
        }

        protected override void Execute(IExecutionContext context)
        {
            // The callback stores the job ID reported by the context in the JobId output.
            context.StartRunbook(jobId => this.JobId = jobId);
        }
    }
}
