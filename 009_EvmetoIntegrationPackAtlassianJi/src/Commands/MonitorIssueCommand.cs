/*
 * MonitorInterval is an int, and both Monitor flags default to false. A command built without
 * setting the flags asks for neither new nor updated issues.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class MonitorIssueCommand : IJiraCommand
    {
        public int MonitorInterval { get; set; }
        public IFilterCollection Filters { get; set; }
        public Boolean MonitorNewIssues { get; set; }
        public Boolean MonitorUpdatedIssues { get; set; }
    }
}
