using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Gets the watchers for the given issue
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssueWatcher")]
    [OutputType(typeof(PSObject))]
    public class GetWatcherCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKeys to get watchers for
        /// </summary>
        [ActivityInput]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Called once for each piped IssueKey, with each watcher written as its own pipeline
            // object.
            WriteObjects(domainMapper.GetIssueWatchers(IssueKey));
        }
    }
}
