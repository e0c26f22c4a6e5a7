/*
 * Identifies one attachment by its string id, with no issue id.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class DeleteAttachmentCommand : IJiraCommand
    {
        public string AttachmentId { get; set; }
    }
}
