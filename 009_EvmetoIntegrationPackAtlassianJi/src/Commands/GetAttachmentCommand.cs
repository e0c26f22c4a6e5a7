/*
 * Names the issue whose attachments are requested, by id only.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class GetAttachmentCommand : IJiraCommand
    {
        public string IssueId { get; set; }
    }
}
