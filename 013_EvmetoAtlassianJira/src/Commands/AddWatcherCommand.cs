/*
 * Adds one or more watchers to one Jira issue. Each watcher value is written to the pipeline only
 * after its add call returns, so the output lists just the watchers handled before any failure.
 */
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Atlassian.Jira;

namespace Evmeto.Atlassian.Jira.Commands
{
    [Cmdlet(VerbsCommon.Add, "JiraIssueWatcher")]
    [OutputType(typeof(string))]
    public class AddWatcherCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        [Parameter(
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        [Alias("AccountId")]
        public string[] Watcher { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // Runs once per pipeline record, and each piped string arrives as a one-element array.
            foreach(var name in Watcher)
            {
                JiraClient.AddWatcher(IssueKey, name);
                WriteObject(name);
            }
        }
    }
}
