/*
 * StartAt and MaxResults are strings rather than numbers, carried beside a filter collection.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class GetIssueCommand : IJiraCommand
    {
        public String StartAt { get; set; }
        public String MaxResults { get; set; }
        public IFilterCollection Filters { get; set; }
    }
}
