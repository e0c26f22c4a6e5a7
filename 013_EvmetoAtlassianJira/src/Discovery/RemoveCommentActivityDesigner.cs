using System.Collections;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity designer for Remove-JiraIssueComment.
    /// </summary>
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.JiraDesignerBase" />
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.IJiraActivityDesigner" />
    public class RemoveCommentActivityDesigner : JiraDesignerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveCommentActivityDesigner" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public RemoveCommentActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Designs the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void DesignActivity(IDesignContext context)
        {
            // This activity has no discovery step, so it makes no server calls while designing.
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory();
            context.AddParameter("Comment ID").IsMandatory();
            // The output is declared as long, the same as the comment ID that is passed in.
            context.AddOutputType(typeof(long));
        }
    }
}
