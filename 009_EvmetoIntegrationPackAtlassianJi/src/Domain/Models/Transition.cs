/*
 * Describes one issue transition as Orchestrator activity data, publishing its Id, name and fields
 * as outputs and filters under the names in its attributes.
 */
using Newtonsoft.Json;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [ActivityData]
    public class Transition
    {
        [ActivityOutput("Transition Id")]
        [ActivityFilter("Transition Id")]
        public string Id { get; set; }

        [ActivityOutput("Transition Name")]
        [ActivityFilter("Transition Name")]
        public string Name { get; set; }

        [ActivityOutput("Transition Fields")]
        [ActivityFilter("Transition Fields")]
        public string Fields { get; set; }
    }
}
