/*
 * Describes the get-transition activity. It takes a mandatory Hashtable connection and issue key,
 * and returns a typed record with the issue key and a transition's long ID and name.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class GetTransitionActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public GetTransitionActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            // The get-transition finalizer binds these two display names to IssueKey and
            // Connection.
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);

            context.AddOutput("IssueKey").WithDataType(typeof(string)).WithDescription("The issue key.");
            context.AddOutput("TransitionId").WithDataType(typeof(long)).WithDescription("The transition ID.");
            context.AddOutput("TransitionName").WithDataType(typeof(string)).WithDescription("Name transition name.");
        }
    }
}
