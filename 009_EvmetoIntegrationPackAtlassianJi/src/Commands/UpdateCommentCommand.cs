/*
 * Names a comment by issue and comment id, with new text and its Viewable By role.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class UpdateCommentCommand : IJiraCommand
    {
        public string IssueId { get; set; }
        public string CommentId { get; set; }
        public string Comment { get; set; }
        public string ViewableBy { get; set; }
    }
}
