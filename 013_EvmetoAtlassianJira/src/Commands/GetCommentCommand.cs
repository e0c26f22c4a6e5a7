using System.Linq;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Output;
using Newtonsoft.Json.Linq;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Represents the command that retrieves the comments for the specified issue.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssueComment")]
    [OutputType(typeof(CommentInfo))]
    public class GetCommentCommand : JiraCommandBase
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

            var comments = JiraClient.GetComments(IssueKey);

            // This reads the "comments" array of the response; if the key is missing, the call
            // fails.
            var commentArray = comments["comments"].Children();

            // Entries that are not JSON objects are skipped instead of failing the cast.
            foreach (JObject commentObject in commentArray.OfType<JObject>())
            {
                WriteObject(new CommentInfo(IssueKey, commentObject));
            }
        }
    }
}
