/*
 * Pairs an attachment id with a destination folder path, both as plain strings.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class DownloadAttachmentCommand : IJiraCommand
    {
        public string AttachmentId { get; set; }
        public string DestinationFolder { get; set; }
    }
}
