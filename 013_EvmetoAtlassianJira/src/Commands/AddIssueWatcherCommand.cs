using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Adds the supplied watchers
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "JiraIssueWatcher")]
    [OutputType(typeof(string))]
    public class AddIssueWatcherCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKey to add a watcher
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public string IssueKey { get; set; }

        /// <summary>
        /// AccountId of the user to watch
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [Alias("Watcher")]
        public string[] AccountId { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Both parameters accept pipeline input, so a piped value may bind to either one
            // depending on its shape.
            domainMapper.AddIssueWatcher(IssueKey, AccountId);

            // Output the issue key if successful//
            WriteObject(IssueKey);
        }
    }

}
