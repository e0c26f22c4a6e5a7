using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Removes the selected issue worklog
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "JiraIssueWorklog", DefaultParameterSetName = "Default")]
    public class RemoveIssueWorklogCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKey of the issue worklog to be removed
        /// </summary>
        [Alias("IssueId")]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "IncreaseEstimate", Mandatory = true, ValueFromPipelineByPropertyName = true)]
        public string IssueKey { get; set; }

        /// <summary>
        /// Id of the issue worklog to be removed
        /// </summary>
        [Alias("Id")]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "IncreaseEstimate", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public string[] WorkLogId { get; set; }

        /// <summary>
        /// New time estimate that will replace the existing time estimate on the issue. [time in Jira duration syntax]
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = true)]
        public string NewEstimate { get; set; }

        /// <summary>
        /// Value that the time estimate will be increased by if the deleted worklog is an increase. [in Jira duration syntax]
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "IncreaseEstimate", Mandatory = true)]
        public string IncreaseEstimate { get; set; }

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
            // Each parameter set makes a different delete call. The Default set applies when
            // neither NewEstimate nor IncreaseEstimate is bound.
            switch (ParameterSetName)
            {
                case "NewEstimate":
                    domainMapper.DeleteIssueWorklogAndSetEstimate(IssueKey, WorkLogId, NewEstimate);
                    break;

                case "IncreaseEstimate":
                    domainMapper.DeleteIssueWorklogAndIncreaseEstimate(IssueKey, WorkLogId, IncreaseEstimate);
                    break;

                default:
                    // The LeaveEstimate switch is only bound in the Default set, which is the only
                    // path that passes it.
                    domainMapper.DeleteIssueWorklog(IssueKey, WorkLogId, LeaveEstimate);
                    break;
            }
        }
    }
}
