/*
 * Holds the values for adding a work log. Durations and estimates stay strings. DateStarted is a
 * DateTime, so it is DateTime.MinValue if never set.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
    public class AddWorkLogCommand : IJiraCommand
    {
        public string IssueId { get; set; }
        public string WorkDescription { get; set; }
        public string ViewableBy { get; set; }
        public string TimeSpent { get; set; }
        public DateTime DateStarted { get; set; }
        public string RemainingEstimate { get; set; }
        public string SetToValue { get; set; }
        public string ReduceByValue { get; set; }
    }
}
