/*
 * Defines the Create Issue activity, whose form grows in steps: first a project browser, then an
 * issue type browser once a project is set, then the create-issue fields once an issue type is
 * set. Execute hands the whole input collection to CreateIssueCommand and lets the context run it.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Create Issue", ShowFilters = false)]
    public class CreateIssueActivity : JiraActivityBase
    {
        /// <summary>
        ///     Design.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Design(DesignContext context)
        {
            // Design declares only the project browser and the two result outputs; Redesign adds
            // the rest as values are entered.
            context.AddProjectBrowser(true);

            context.AddOutput("Issue Id").WithDescription("Unique Id of issue");
            context.AddOutput("Issue Key").WithDescription("Key of the issue");
        }

        /// <summary>
        ///     Redesign.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Redesign(DesignContext context)
        {
            context.AddProjectBrowser(true);

            if (context.HasInputValue("Project"))
            {
                if (context.HasPropertyChanged("Project"))
                {
                    // An issue type picked for the previous project is cleared so it cannot carry
                    // over to the new one.
                    context.Reset("Issue Type");
                }

                context.AddIssueTypeBrowser(context.GetStringValue("Project"));
            }

            if (context.HasInputValue("Issue Type"))
            {
                context.AddCreateIssueFields(context.GetStringValue("Project"), context.GetStringValue("Issue Type"));
            }

            context.AddOutput("Project").WithDescription("Project");
            context.AddOutput("Issue Type").WithDescription("Issue Type");
            context.AddOutput("Issue Id").WithDescription("Unique Id of issue");
            context.AddOutput("Issue Key").WithDescription("Key of the issue");
        }

        /// <summary>
        ///     Execute.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Execute(ExecuteContext context)
        {
            // The field set depends on the chosen project and issue type, so the full input
            // collection is passed rather than named values.
            var cmd = new CreateIssueCommand { Inputs = context.Inputs };

            context.Execute(cmd);
        }
    }
}
