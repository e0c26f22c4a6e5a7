/*
 * Names the issue whose work logs are requested, by id only.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class GetWorkLogCommand : IJiraCommand
    {
        public string IssueId { get; set; }
    }
}
