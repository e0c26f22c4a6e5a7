/*
 * Describes one issue watcher as Orchestrator activity data, publishing each property as an output
 * and as a filter under the name in its attributes.
 */
using Newtonsoft.Json;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [ActivityData]
    public class IssueWatcher
    {
        [ActivityOutput("Watcher Name")]
        [ActivityFilter("Watcher Name")]
        public string WatcherName { get; set; }

        [ActivityOutput("Watcher Account Id")]
        [ActivityFilter("Watcher Account Id")]
        public string WatcherAccountId { get; set; }

        [ActivityOutput("Watcher Key")]
        [ActivityFilter("Watcher Key")]
        public string WatcherKey { get; set; }

        [ActivityOutput("Watcher Display Name")]
        [ActivityFilter("Watcher Display Name")]
        public string WatcherDisplayName { get; set; }

        [ActivityOutput("Watcher Active")]
        [ActivityFilter("Watcher Active")]
        public bool WatcherActive { get; set; }
    }
}
