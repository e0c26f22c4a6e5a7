/*
 * Carries the issue and the watcher value that AddWatcherActivity copies from its properties.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class AddWatcherCommand : IJiraCommand
    {
        public string IssueId { get; set; }
        public string Watcher { get; set; }
    }
}
