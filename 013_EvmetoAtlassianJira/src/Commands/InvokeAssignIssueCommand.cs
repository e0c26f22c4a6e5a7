using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Assigns an issue to a given user by an Account ID
    /// </summary>
    [Cmdlet(VerbsLifecycle.Invoke, "JiraAssignIssue")]
    public class InvokeAssignIssueCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKey to be assigned to a user
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public string[] IssueKey { get; set; }

        /// <summary>
        /// AccountId of the user to be assigned the issue to. Can specify "default" to assign the default assignee.
        /// </summary>
        [ActivityInput("AccountId")]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public string AccountId { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Assigns one issue at a time in order. If one assignment throws, the remaining keys
            // in the array are not processed. Nothing is written to the pipeline.
            foreach (var issueKey in IssueKey)
            {
                domainMapper.AssignIssue(issueKey, AccountId);
            }
        }
    }
}
