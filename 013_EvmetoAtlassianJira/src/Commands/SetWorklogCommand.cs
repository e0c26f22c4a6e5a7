/*
 * Changes the time spent of one or more worklogs on one Jira issue, and optionally their start
 * time, comment and visibility. For each id, UpdateWorkLog builds a request body and sends it with
 * one of three estimate modes chosen by the parameter set. The new mode sends the converted
 * NewEstimate, while leave and auto send an empty string. Each id is written after its update
 * returns.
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
    /// Only the Auto, New and Leave sets exist here. There is no Manual parameter, so the switch
    /// below has no Manual case.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "JiraIssueWorklog", DefaultParameterSetName = Names.ParameterSets.Auto)]
    [OutputType(typeof(long))]
    public class SetWorklogCommand : JiraCommandBase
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

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public TimeSpan TimeSpent { get; set; }

        /// <summary>
        /// Nullable and marked AllowNull, so the start time may be left out or null and is passed
        /// on that way to the request builder. The add cmdlet, by contrast, requires it.
        /// </summary>
        [Parameter(Mandatory = false)]
        [AllowNull]
        public DateTime? Started { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.Leave, Mandatory = true)]
        public SwitchParameter LeaveEstimate { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.New, Mandatory = true)]
        [ValidateNotNull]
        public TimeSpan NewEstimate { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Comment { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Visibility { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // Every id in the array gets the same TimeSpent, Started, Comment, Visibility and
            // estimate settings.
            foreach (var workLogId in WorkLogId)
            {
                UpdateWorkLog(workLogId.ToString());
                WriteObject(workLogId);
            }
        }

        private void UpdateWorkLog(string worklogId)
        {
            // Built inside UpdateWorkLog, so an identical body is rebuilt for each id instead of
            // once per record.
            var request = RequestFactory.BuildWorkLogRequest(
                Started,
                TimeSpent,
                Comment,
                Visibility);

            switch(ParameterSetName)
            {
                case Names.ParameterSets.New:
                    UpdateWorklogWithNewEstimate(worklogId, request);
                    break;
                case Names.ParameterSets.Leave:
                    UpdateWorklogAndLeaveEstimate(worklogId, request);
                    break;
                // Handles the Auto set, the only set left.
                default: // "Auto"
                    UpdateWorklogAndAutoAdjustEstimate(worklogId, request);
                    break;
            }
        }

        private void UpdateWorklogWithNewEstimate(string worklogId, string request)
        {
            var newEstimate = NewEstimate.ToJiraTimeValueString();
            JiraClient.UpdateWorkLog(IssueKey, worklogId, "new", newEstimate, request);
        }

        private void UpdateWorklogAndLeaveEstimate(string worklogId, string request)
        {
            JiraClient.UpdateWorkLog(IssueKey, worklogId, "leave", string.Empty, request);
        }

        private void UpdateWorklogAndAutoAdjustEstimate(string worklogId, string request)
        {
            JiraClient.UpdateWorkLog(IssueKey, worklogId, "auto", string.Empty, request);
        }
    }
}
