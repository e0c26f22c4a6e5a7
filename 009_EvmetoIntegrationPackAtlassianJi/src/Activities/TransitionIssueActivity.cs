/*
 * Defines an Orchestrator activity that moves a Jira issue through a transition chosen by id or
 * name, with an optional comment and field updates. Redesign builds the form in stages: first the
 * project, then the issue type for that project, then the update fields for the project and type.
 * Execute passes the bound values together with the whole input collection, so the field inputs
 * added in Redesign reach TransitionIssueCommand.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Transition Issue", ShowFilters = false)]
    public class TransitionIssueActivity : JiraActivityBase
    {
        [ActivityInput("Issue Id")]
        [ActivityOutput("Issue Id", "Unique Id of issue")]
        public string IssueId { get; set; }

        [ActivityInput("Transition Comment", Optional = true)]
        public string TransitionComment { get; set; }

        /// <summary>
        /// Id and name are both optional; TransitionIssueCommand decides which one applies when
        /// both or neither are given.
        /// </summary>
        [ActivityInput("Transition Id", Optional = true)]
        public string TransitionId { get; set; }

        [ActivityInput("Transition Name", Optional = true)]
        public string TransitionName { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddProjectBrowser(true);
            context.AddOutput("Transition Id");
            context.AddOutput("Transition Name");
            context.AddOutput("Issue Id");
        }

        protected override void Redesign(DesignContext context)
        {
            context.AddProjectBrowser(true);
            if (context.HasInputValue("Project"))
            {
                // A new project makes the previously chosen issue type stale, so it is reset
                // before the issue-type browser is rebuilt for the new project.
                if (context.HasPropertyChanged("Project"))
                {
                    context.Reset("Issue Type");
                }
                context.AddIssueTypeBrowser(context.GetStringValue("Project"));
            }
            // This check sits outside the Project block, so it depends only on Issue Type having a
            // value.
            if (context.HasInputValue("Issue Type"))
            {
                context.AddUpdateIssueFields(context.GetStringValue("Project"), context.GetStringValue("Issue Type"));
            }
            // The three outputs are added after the field inputs on every redesign, matching those
            // added in Design.
            context.AddOutput("Transition Id");
            context.AddOutput("Transition Name");
            context.AddOutput("Issue Id");
        }

        protected override void Execute(ExecuteContext context)
        {
            TransitionIssueCommand command = new TransitionIssueCommand
            {
                IssueId = IssueId,
                TransitionComment = TransitionComment,
                TransitionId = TransitionId,
                TransitionName = TransitionName,
                Inputs = context.Inputs
            };

            context.Execute(command);
        }
    }
}
