/*
 * Logs work against a Jira issue as a PowerShell cmdlet. The bound values fill an
 * AddOrUpdateWorklogRequest, and the active parameter set decides which single estimate option
 * goes into it. The request then goes with the issue key to the DomainMapper, and the worklog it
 * returns is written to the pipeline.
 */
using System;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    [OutputType(typeof(PSObject))]
    [Cmdlet(VerbsCommon.Add, "JiraIssueWorklog", DefaultParameterSetName = "Default")]
    public class AddIssueWorklogCommand : JiraCommandBase
    {
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = false)]
        [Parameter(ParameterSetName = "ReduceEstimate", Mandatory = false)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string Comment { get; set; }

        /// <summary>
        /// Mandatory in all three sets, so the key is bound whichever estimate mode is chosen.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [Parameter(ParameterSetName = "ReduceEstimate", Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <summary>
        /// Optional, yet the only member unique to its set, so naming -NewEstimate is what moves
        /// binding off the Default set; the same holds for -ReduceEstimate.
        /// </summary>
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = false)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string NewEstimate { get; set; }

        [Parameter(ParameterSetName = "ReduceEstimate", Mandatory = false)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string ReduceEstimate { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = true)]
        [Parameter(ParameterSetName = "ReduceEstimate", Mandatory = true)]
        [ActivityInput]
        [ValidateNotNull]
        public DateTimeOffset Started { get; set; }

        /// <summary>
        /// Optional only in Default; choosing a new or reduced estimate also requires the time
        /// spent.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = true)]
        [Parameter(ParameterSetName = "ReduceEstimate", Mandatory = true)]
        [ActivityInput]
        [ValidateNotNull]
        public string TimeSpent { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "NewEstimate", Mandatory = false)]
        [Parameter(ParameterSetName = "ReduceEstimate", Mandatory = false)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string Visibility { get; set; }

        /// <summary>
        /// Exists only in the Default set, so it cannot be combined with -NewEstimate or
        /// -ReduceEstimate.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ActivityInput]
        public SwitchParameter LeaveEstimate { get; set; }

        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            var request = new AddOrUpdateWorklogRequest
            {
                Comment = Comment,
                Started = Started,
                TimeSpent = TimeSpent,
                Visibility = Visibility
            };

            // Exactly one estimate field is assigned per call, and the others are not touched
            // here. Example: -TimeSpent 1h -NewEstimate 2h binds the NewEstimate set, so only
            // request.NewEstimate gets "2h".
            switch (ParameterSetName)
            {
                case "NewEstimate":
                    request.NewEstimate = NewEstimate;
                    break;
                
                case "ReduceEstimate":
                    request.ReduceEstimate = ReduceEstimate;
                    break;
                
                case "Default":
                    // False when the switch is omitted, so the Default set still sends an explicit
                    // value.
                    request.LeaveEstimate = LeaveEstimate.IsPresent;
                    break;

            }

            var worklog = domainMapper.AddIssueWorklog(IssueKey, request);
            WriteObject(worklog);
        }
    }
}
