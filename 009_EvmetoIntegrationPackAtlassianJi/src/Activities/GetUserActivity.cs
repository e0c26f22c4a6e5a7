/*
 * Defines an Orchestrator activity that looks up Jira users. Design adds a project browser, then
 * filters and outputs for the current deployment type. Execute passes only the chosen project,
 * read by name, to a GetUserCommand.
 */
using System.Net.Http;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Get User", ShowFilters = true)]
    public class GetUserActivity : JiraActivityBase
    {
        protected override void Design(DesignContext context)
        {
            var jiraDeploymentType = context.GetJiraDeploymentType();

            context.AddProjectBrowser(false);
            context.AddGetUserFilters(jiraDeploymentType);
            context.AddOutputForGetUser(jiraDeploymentType);
        }
      
        protected override void Redesign(DesignContext context)
        {
        }

        protected override void Execute(ExecuteContext context)
        {
            // Only the project is set on the command; the filters added in Design are not copied
            // into it here.
            GetUserCommand command = new GetUserCommand
            {
                Project = context.GetStringValue("Project"),
            };

            context.Execute(command);
        }
    }
}
