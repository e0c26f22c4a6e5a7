/*
 * Deletes messages from one channel by timestamp and writes each deleted timestamp as the response
 * returns it. Timestamps can come from the pipeline or from objects with a Timestamp or TS
 * property.
 */
using Evmeto.Slack.Helpers;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Remove, "SlackMessage", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(string))]
    public sealed class RemoveMessageCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string? ChannelId { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        [Alias("TS")]
        public string[]? Timestamp { get; set; }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            // Deletions run one at a time in input order, and each timestamp is written only after
            // its own delete call returns.
            foreach (var ts in Timestamp!)
            {
                var response = client.Chat.Delete(request => request.Channel(ChannelId!).Timestamp(ts)).ValidOrThrow();
                WriteObject(response.Timestamp);
            }
        }
    }
}
