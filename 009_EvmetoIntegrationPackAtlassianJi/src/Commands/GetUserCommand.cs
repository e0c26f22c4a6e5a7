/*
 * Scopes the user request to a project name rather than an issue.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class GetUserCommand : IJiraCommand
    {
        public string Project { get; set; }
    }
}
