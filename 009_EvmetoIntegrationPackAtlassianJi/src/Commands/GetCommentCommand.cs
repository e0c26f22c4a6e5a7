/*
 * Names the issue whose comments are requested, by id only.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class GetCommentCommand : IJiraCommand
    {
        public string IssueId { get; set; }
    }
}
