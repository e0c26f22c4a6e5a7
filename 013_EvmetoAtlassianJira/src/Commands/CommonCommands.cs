/*
 * Groups cmdlets that create, update, transition and delete Jira issues and remove their comments
 * and watchers. Each class binds its parameters and passes them to DomainMapper in its
 * DoProcessRecord override. The create, update and transition cmdlets then write an issue key to
 * the pipeline, while the removal cmdlets write nothing. The classes share no state.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    [OutputType(typeof(string))]
    [Cmdlet(VerbsCommon.Set, "JiraIssue")]
    public class SetIssueCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        [Parameter(Mandatory = true)]
        [ActivityInput(UseValueExpression = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            domainMapper.UpdateIssue(IssueKey, Values);
            // Echoes the input key rather than anything UpdateIssue returns, so the cmdlet can
            // feed further Jira cmdlets in a pipeline.
            WriteObject(IssueKey);
        }
    }

    [OutputType(typeof(string))]
    [Cmdlet(VerbsLifecycle.Invoke, "JiraIssueTransition")]
    public class InvokeTransitionCommand : JiraCommandBase
    {
        /// <summary>
        /// Backing store for Values; stays null until it is read or assigned.
        /// </summary>
        private Hashtable _values;

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        [Parameter(ParameterSetName = "TransitionId")]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string TransitionId { get; set; }

        [Parameter(ParameterSetName = "TransitionName")]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string TransitionName { get; set; }

        [Parameter(Mandatory = false)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string Comment { get; set; }

        [Parameter(Mandatory = false)]
        [ActivityInput(UseValueExpression = true)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        public Hashtable Values
        {
            // Creates an empty table on first read, so the DomainMapper transition calls get a
            // Hashtable even when -Values is omitted or null was assigned.
            get => _values ?? (_values = new Hashtable());
            set => _values = value;
        }

        [Parameter(Mandatory = false)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string Visibility { get; set; }

        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Only the two named sets are handled; a call bound to any other set transitions
            // nothing and writes nothing. Both branches echo the input key.
            switch (ParameterSetName)
            {
                case "TransitionId":
                    domainMapper.TransitionIssueById(IssueKey, TransitionId, Values, Comment, Visibility);
                    WriteObject(IssueKey);
                    return;

                case "TransitionName":
                    domainMapper.TransitionIssueByName(IssueKey, TransitionName, Values, Comment, Visibility);
                    WriteObject(IssueKey);
                    break;
            }
        }
    }

    [OutputType(typeof(string))]
    [Cmdlet(VerbsCommon.New, "JiraIssue")]
    public class NewIssueCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ProjectKey { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string IssueType { get; set; }

        [Parameter(Mandatory = true)]
        [ActivityInput(UseValueExpression = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Writes the key returned by CreateIssue, not an input value, so downstream commands
            // get the new issue's key.
            var issueKey = domainMapper.CreateIssue(ProjectKey, IssueType, Values);
            WriteObject(issueKey);
        }
    }

    [Cmdlet(VerbsCommon.Remove, "JiraIssue")]
    public class RemoveIssueCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string[] IssueKey { get; set; }

        /// <summary>
        /// Passed to each DeleteIssue call. It starts off, so omitting it means subtask removal is
        /// not requested.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ActivityInput]
        public SwitchParameter RemoveSubtasks { get; set; } = false;

        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Keys are deleted one call at a time in array order, so an exception from DeleteIssue
            // leaves the later keys in the array undeleted.
            foreach (var issueKey in IssueKey)
            {
                domainMapper.DeleteIssue(issueKey, RemoveSubtasks);
            }
        }
    }

    [Cmdlet(VerbsCommon.Remove, "JiraIssueComment")]
    public class RemoveIssueCommentCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <summary>
        /// The Id alias lets piped objects with an Id property bind here. The whole array goes to
        /// DeleteIssueComment in a single call, unlike Remove-JiraIssue's per-key loop.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ActivityInput]
        [Alias("Id")]
        [ValidateNotNullOrEmpty]
        public string[] CommentId { get; set; }

        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            domainMapper.DeleteIssueComment(IssueKey, CommentId);
        }
    }

    [Cmdlet(VerbsCommon.Remove, "JiraIssueWatcher")]
    public class RemoveIssueWatcherCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <summary>
        /// Piped objects bind through either an AccountId or a Watcher property, and all ids go to
        /// DeleteIssueWatcher together for the one IssueKey.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Alias("Watcher")]
        public string[] AccountId { get; set; }

        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            domainMapper.DeleteIssueWatcher(IssueKey, AccountId);
        }
    }
}
