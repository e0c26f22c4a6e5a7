using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Gets the worklogs of the specified issue
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssueWorklog")]
    [OutputType(typeof(PSObject))]
    public class GetIssueWorklogCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKeys to get worklogs for
        /// </summary>
        [ActivityInput]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Called once for each piped IssueKey, with each worklog written as its own pipeline
            // object.
            WriteObjects(domainMapper.GetIssueWorklogs(IssueKey));
        }
    }
}
