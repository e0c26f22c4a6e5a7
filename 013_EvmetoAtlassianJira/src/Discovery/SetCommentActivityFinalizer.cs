/*
 * Maps the comment designer's labelled parameters onto the "Default" parameter set, pairing each
 * runtime name with its label. For example, CommentId takes the value entered under "Comment ID".
 * The set holds five mappings and no constants.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class SetCommentActivityFinalizer : JiraFinalizerBase
    {
        public SetCommentActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context
                .UseParameterSet("Default")
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("CommentId").ToParameter("Comment ID")
                .SetParameter("Comment").ToParameter("Comment")
                .SetParameter("Visibility").ToParameter("Visibility")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
