/*
 * Closes one direct-message conversation given by channel ID and writes a bool that is true only
 * when the service did not report it as already closed.
 */
using Evmeto.Slack.Helpers;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Close, "SlackDirectMessage", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(bool))]
    public sealed class CloseDirectMessageCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string? ChannelId { get; set; }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            var response = client.Conversations.Close(ChannelId!).ValidOrThrow();
            // If AlreadyClosed is true the output is false, so closing the same ID twice gives
            // true and then false.
            WriteObject(!response.AlreadyClosed);
        }
    }
}
