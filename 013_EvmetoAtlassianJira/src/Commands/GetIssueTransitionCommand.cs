using System.Management.Automation;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Gets the available transitions of the given issue
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssueTransition")]
    [OutputType(typeof(PSObject))]
    public sealed class GetIssueTransitionCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKeys to get transitions for
        /// </summary>
        [ActivityInput]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Written through WriteObjects so each transition reaches the pipeline separately.
            // Runs once for each IssueKey piped in.
            WriteObjects(domainMapper.GetTransitions(IssueKey));
        }
    }
}
