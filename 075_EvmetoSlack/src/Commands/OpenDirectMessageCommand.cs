/*
 * Opens a direct-message conversation and writes its channel ID as a string. The default set opens
 * by an existing channel ID, while the User set opens with one or more user IDs. Only the ID is
 * written in either case.
 */
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Helpers;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Open, "SlackDirectMessage")]
    [OutputType(typeof(string))]
    public sealed class OpenDirectMessageCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string? ChannelId { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "User")]
        [ValidateNotNullOrEmpty]
        public string[]? UserId { get; set; }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            if (ParameterSetName.Equals("User"))
            {
                SendMessageToUsers(client);
            }
            else
            {
                SendMessageToChannel(client);
            }
        }

        private void SendMessageToChannel(Client.ISlackClient client)
        {
            // The ?. hands ValueOrThrow a null when the response has no Channel, instead of
            // raising a NullReferenceException at this point.
            string value = client.Conversations
                .Open(request => request.Channel(ChannelId!))
                .ValueOrThrow(response => response.Channel?.Id);

            WriteObject(value);
        }

        private void SendMessageToUsers(Client.ISlackClient client)
        {
            var response = client.Conversations
                .Open(request => request.Users(UserId!))
                .ValidOrThrow();

            // Unlike the channel path, Channel is dereferenced directly here after ValidOrThrow.
            WriteObject(response.Channel!.Id);
        }
    }
}
