/*
 * Like AddWorkLogCommand but also names the work log to change. It has SetToValue but no reduce-by
 * value. An unset DateStarted is DateTime.MinValue.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class UpdateWorkLogCommand : IJiraCommand
    {
        public string IssueId { get; set; }
        public string WorkLogId { get; set; }
        public string WorkDescription { get; set; }
        public string ViewableBy { get; set; }
        public string TimeSpent { get; set; }
        public DateTime DateStarted { get; set; }
        public string RemainingEstimate { get; set; }
        public string SetToValue { get; set; }
    }
}
