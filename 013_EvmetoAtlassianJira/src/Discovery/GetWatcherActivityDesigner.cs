/*
 * Describes the get-watcher activity. It takes a mandatory Hashtable connection and issue key, and
 * returns a record with the issue key and the watcher's name, account ID, display name, key and
 * active flag.
 */
using System.Collections;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.Atlassian.Jira.Extensions;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class GetWatcherActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public GetWatcherActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            // The get-watcher finalizer binds these two display names, so they must not be renamed
            // on one side only.
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            // Every output here is typed string, so no conversion is declared for any watcher
            // attribute.
            context.AddOutput("IssueKey").WithDataType(typeof(string)).WithDescription("Unique issue key.");
            context.AddOutput("Name").WithDataType(typeof(string)).WithDescription("The watcher's name.");
            context.AddOutput("AccountId").WithDataType(typeof(string)).WithDescription("The watcher's account ID.");
            context.AddOutput("DisplayName").WithDataType(typeof(string)).WithDescription("The watcher's  display name.");
            context.AddOutput("WatcherKey").WithDataType(typeof(string)).WithDescription("The watcher key.");
            context.AddOutput("IsActive").WithDataType(typeof(string)).WithDescription("Is the watcher active.");
        }
    }
}
