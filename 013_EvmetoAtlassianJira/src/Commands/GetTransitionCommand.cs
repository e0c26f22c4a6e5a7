using System.Management.Automation;
using Evmeto.Atlassian.Jira.Output;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Represents the command that retrieves the transitions for the specified issue.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssueTransition")]
    [OutputType(typeof(TransitionInfo))]
    public class GetTransitionCommand : JiraCommandBase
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
            // The licence is checked on every pipeline record, before any server call.
            ValidateLicense();

            var transitions = JiraClient.GetTransitions(IssueKey);

            // Each output object carries the issue key, so results from several piped issues can
            // still be told apart.
            foreach (var transition in transitions)
            {
                WriteObject(new TransitionInfo(IssueKey, transition));
            }
        }
    }
}
