using System.Collections;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides activity designer for Remove-JiraIssue.
    /// </summary>
    public class RemoveIssueActivityDesigner : JiraDesignerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveIssueActivityDesigner"/> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public RemoveIssueActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Designs the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void DesignActivity(IDesignContext context)
        {
            // This activity has no discovery step and makes no server calls at design time.
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            // The switch is not mandatory, so it can be left unset.
            context.AddParameter("Remove Sub-tasks").WithDataType(typeof(bool));
            context.AddOutputType(typeof(string));
        }
    }
}
