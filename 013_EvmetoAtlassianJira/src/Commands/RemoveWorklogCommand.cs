/*
 * Deletes one or more worklogs from one Jira issue and chooses how the remaining estimate changes.
 * ProcessRecord checks the license, then calls RemoveWorklog for each id. RemoveWorklog maps the
 * active parameter set to a mode string that is passed to DeleteWorkLog. The new and manual modes
 * also send a converted TimeSpan, while leave and auto send an empty string. Each id is written
 * after its delete returns.
 */
using System;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Without LeaveEstimate, NewEstimate or IncreaseEstimate, the default Auto set applies.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "JiraIssueWorklog", DefaultParameterSetName = Names.ParameterSets.Auto)]
    [OutputType(typeof(long))]
    public class RemoveWorklogCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        [Parameter(
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public long[] WorkLogId { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.Leave, Mandatory = true)]
        public SwitchParameter LeaveEstimate { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.New, Mandatory = true)]
        [ValidateNotNull]
        public TimeSpan NewEstimate { get; set; }

        /// <summary>
        /// Here the Manual set raises the estimate by this amount, while the add cmdlet's Manual
        /// set lowers it. Both send the mode string manual.
        /// </summary>
        [Parameter(ParameterSetName = Names.ParameterSets.Manual, Mandatory = true)]
        [ValidateNotNull]
        public TimeSpan IncreaseEstimate { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // All ids in one record share the same estimate mode and amount, so a NewEstimate is
            // sent with every delete.
            foreach (var workLogId in WorkLogId)
            {
                // Ids are passed as strings to fit the client's parameters.
                RemoveWorklog(workLogId.ToString());
                WriteObject(workLogId);
            }
        }

        private void RemoveWorklog(string worklogId)
        {
            switch(ParameterSetName)
            {
                case Names.ParameterSets.New:
                    RemoveWorklogWithNewEstimate(worklogId);
                    break;
                case Names.ParameterSets.Leave:
                    RemoveWorklogAndLeaveEstimate(worklogId);
                    break;
                case Names.ParameterSets.Manual:
                    RemoveWorklogAndIncreaseEstimate(worklogId);
                    break;
                // Handles the Auto set, which has no case of its own.
                default: // "Auto"
                    RemoveWorklogAndAutomaticallyAdjustEstimate(worklogId);
                    break;
            }
        }

        private void RemoveWorklogAndIncreaseEstimate(string worklogId)
        {
            var increaseEstimate = IncreaseEstimate.ToJiraTimeValueString();
            JiraClient.DeleteWorkLog(IssueKey, worklogId, "manual", increaseEstimate);
        }

        private void RemoveWorklogWithNewEstimate(string worklogId)
        {
            var newEstimate = NewEstimate.ToJiraTimeValueString();
            JiraClient.DeleteWorkLog(IssueKey, worklogId, "new", newEstimate);
        }

        private void RemoveWorklogAndAutomaticallyAdjustEstimate(string worklogId)
        {
            JiraClient.DeleteWorkLog(IssueKey, worklogId, "auto", string.Empty);
        }

        private void RemoveWorklogAndLeaveEstimate(string worklogId)
        {
            JiraClient.DeleteWorkLog(IssueKey, worklogId, "leave", string.Empty);
        }
    }
}
