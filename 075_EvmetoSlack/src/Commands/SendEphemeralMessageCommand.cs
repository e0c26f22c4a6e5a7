/*
 * Posts one ephemeral message to one user in a channel and writes the timestamp from the response.
 * Channel, UserId and Text are required. Emoji, Icon and Thread are optional and are passed into
 * the request as null when not given.
 */
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Helpers;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommunications.Send, "SlackEphemeralMessage", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(string))]
    public sealed class SendEphemeralMessageCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string? Channel { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public string? Emoji { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public string? Icon { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string? UserId { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string? Text { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public string? Thread { get; set; }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            // The whole chain is set on every call, and only the response's Timestamp is written,
            // not the message itself.
            var response = client.Chat.PostEphemeral(request => request.Channel(Channel!).Emoji(Emoji).Icon(Icon).UserId(UserId!).Text(Text!).Thread(Thread)).ValidOrThrow();

            WriteObject(response.Timestamp);
        }
    }
}
