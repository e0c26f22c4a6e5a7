/*
 * Logs time against one Jira issue and returns the new worklog's id. ProcessRecord checks the
 * license and builds one request body from Started, TimeSpent, Comment and Visibility. It then
 * picks one of four estimate modes from the active parameter set. Each mode calls AddWorkLog with
 * a mode string, and the new and manual modes also pass the converted TimeSpan. Giving
 * LeaveEstimate, NewEstimate or ReduceEstimate selects that set; otherwise the default Auto set
 * applies.
 */
using System;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions;
using Newtonsoft.Json.Linq;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Auto is the default set, so a call with none of the three estimate parameters adjusts the
    /// estimate automatically.
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "JiraIssueWorklog", DefaultParameterSetName = Names.ParameterSets.Auto)]
    [OutputType(typeof(long))]
    public class AddWorklogCommand : JiraCommandBase
    {
        /// <summary>
        /// Bound from the pipeline, so ProcessRecord runs once per piped issue key and logs the
        /// same time against each one.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true,  ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public TimeSpan TimeSpent { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public DateTime Started { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.Leave, Mandatory = true)]
        public SwitchParameter LeaveEstimate { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.New, Mandatory = true)]
        [ValidateNotNull]
        public TimeSpan NewEstimate { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.Manual, Mandatory = true)]
        [ValidateNotNull]
        public TimeSpan ReduceEstimate { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Comment { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Visibility { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var workLogId = AddWorkLog();
            WriteObject(workLogId);
        }

        /// <summary>
        /// The request is built before branching, so all four modes send the same body and differ
        /// only in the mode and estimate arguments.
        /// </summary>
        private long AddWorkLog()
        {
            var request = RequestFactory.BuildWorkLogRequest(Started, TimeSpent, Comment, Visibility);

            switch(ParameterSetName)
            {
                case Names.ParameterSets.New: return AddWorklogWithNewEstimate(request);
                case Names.ParameterSets.Leave: return AddWorklogAndLeaveEstimate(request);
                case Names.ParameterSets.Manual: return AddWorklogWithReducedEstimate(request);
                // Handles the Auto set, which has no case of its own.
                default: return AddWorklogAndAutoAdjustEstimate(request); // "Auto"
            }
        }

        private long AddWorklogWithNewEstimate(string request)
        {
            var newEstimate = NewEstimate.ToJiraTimeValueString();
            var response = JiraClient.AddWorkLog(IssueKey, "new", newEstimate, request);
            // The id is read from the response's id property and converted to long; each of the
            // four helpers returns it the same way.
            return response["id"].Value<long>();
        }

        private long AddWorklogWithReducedEstimate(string request)
        {
            var reduceEstimate = ReduceEstimate.ToJiraTimeValueString();
            var response = JiraClient.AddWorkLog(IssueKey, "manual", reduceEstimate, request);
            return response["id"].Value<long>();
        }

        private long AddWorklogAndLeaveEstimate(string request)
        {
            // Leave and auto pass an empty estimate string because those modes take no amount.
            var response = JiraClient.AddWorkLog(IssueKey, "leave", string.Empty, request);
            return response["id"].Value<long>();
        }

        private long AddWorklogAndAutoAdjustEstimate(string request)
        {
            var response = JiraClient.AddWorkLog(IssueKey, "auto", string.Empty, request);
            return response["id"].Value<long>();
        }
    }
}
