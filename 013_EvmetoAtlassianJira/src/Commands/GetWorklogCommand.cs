using System.Management.Automation;
using Evmeto.Atlassian.Jira.Output;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Represents the command that retrieves the work logs for the specified issue.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssueWorklog")]
    [OutputType(typeof(WorklogInfo))]
    public class GetWorklogCommand : JiraCommandBase
    {
        /// <summary>
        /// The issue key.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <summary>
        /// Implements record-by-record processing functionality for a cmdlet.
        /// </summary>
        protected override void ProcessRecord()
        {
            ValidateLicense();

            var workLogs = JiraClient.GetWorkLogs(IssueKey);

            // This reads the "worklogs" array of the response; a response without that key fails
            // with a null reference.
            var worklog = workLogs["worklogs"].Children();

            // One object is written per log entry; an issue with no work logs writes nothing.
            foreach (var log in worklog)
            {
                WriteObject(new WorklogInfo(IssueKey, log));
            }
        }
    }
}
