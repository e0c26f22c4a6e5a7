/*
 * Passes a whole input collection through rather than named fields, so fields can vary.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class CreateIssueCommand : IJiraCommand
    {
        public IInputCollection Inputs { get; set; }
    }
}
