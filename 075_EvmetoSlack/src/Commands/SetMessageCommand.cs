/*
 * Set-SlackMessage cmdlet that replaces the text of one or more messages in a channel and writes
 * each updated message's timestamp. Timestamps may come as an array, or from the pipeline by value
 * or through a Timestamp or Ts property.
 */
using System.Management.Automation;
using Evmeto.Slack.Client;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Helpers;
using Evmeto.Slack.Models;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Set, "SlackMessage")]
    [OutputType(typeof(string))]
    public sealed class SetMessageCommand : SlackCommand
    {
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ChannelId { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Text { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Ts")]
        public string[] Timestamp { get; set; }

        private protected override void ProcessRecord(ISlackClient client)
        {
            // Handles both an array argument and per-item pipeline binding, where ProcessRecord
            // runs once for each input.
            foreach (var ts in Timestamp)
            {
                var request = new ChatUpdateRequest(ChannelId, ts)
                {
                    Text = Text
                };
                
                // A failing update throws out of the loop. Later timestamps are skipped, while
                // earlier ones stay edited and have already been written.
                var response = client.Chat.Update(request).ValidOrThrow();

                WriteObject(response.Timestamp);
            }
        }
    }
}
