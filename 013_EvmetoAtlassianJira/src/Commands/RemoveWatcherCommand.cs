/*
 * Removes one or more watchers from one Jira issue and writes each removed watcher value to the
 * pipeline. It mirrors the add-watcher cmdlet, with DeleteWatcher in place of AddWatcher.
 */
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Atlassian.Jira;

namespace Evmeto.Atlassian.Jira.Commands
{
    [Cmdlet(VerbsCommon.Remove, "JiraIssueWatcher")]
    [OutputType(typeof(string))]
    public class RemoveWatcherCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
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

            foreach (var name in Watcher)
            {
                JiraClient.DeleteWatcher(IssueKey, name);
                WriteObject(name);
            }
        }
    }
}
