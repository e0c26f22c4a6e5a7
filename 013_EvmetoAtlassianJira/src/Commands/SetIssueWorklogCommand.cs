using System;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Sets the specified issue's worklog
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "JiraIssueWorklog", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class SetIssueWorklogCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKey to set worklogs for
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = true)]
        public string IssueKey { get; set; }

        /// <summary>
        /// WorklogId in the issue to update
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = true)]
        public string WorklogId { get; set; }

        /// <summary>
        /// Optional new estimate of work remaining once the worklog is changed.
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = false)]
        public string NewEstimate { get; set; }

        /// <summary>
        /// Optional Comment to add to the worklog
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = false)]
        public string Comment { get; set; }

        /// <summary>
        /// Optional Date specifying when the worklog was started.
        /// </summary>
        [ActivityInput]
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = false)]
        public DateTime? Started { get; set; }

        /// <summary>
        /// Optional time that has been spent working on the issue as a formatted string
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = false)]
        public string TimeSpent { get; set; }

        /// <summary>
        /// Optional visibility type
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = false)]
        public string Visibility { get; set; }

        /// <summary>
        /// If set, doesn't change the remaining estimate. If Leaveestimate is false, then the issue original estimate will be updated.
        /// </summary>
        [ActivityInput]
        [ValidateNotNull]
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public SwitchParameter LeaveEstimate { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // These optional fields are copied in both parameter sets. Any that were not given
            // stay null.
            var request = new AddOrUpdateWorklogRequest
            {
                Comment = Comment,
                Started = Started,
                TimeSpent = TimeSpent,
                Visibility = Visibility
            };

            // NewEstimate and LeaveEstimate belong to different parameter sets, so the request
            // only ever carries one of them.
            switch (ParameterSetName)
            {
                case "NewEstimate":
                    // NewEstimate is optional even in its own set, so it may still be null here.
                    request.NewEstimate = NewEstimate;
                    break;

                case "Default":
                    // LeaveEstimate is only declared in the Default set. When the switch is not
                    // given, false is sent.
                    request.LeaveEstimate = LeaveEstimate;
                    break;
            }

            // The same IssueKey and WorklogId identify a single worklog, and the updated worklog
            // is written as a single object.
            var worklog = domainMapper.UpdateIssueWorklog(IssueKey, WorklogId, request);
            WriteObject(worklog);
        }
    }
}
