/*
 * Send-SlackMessage cmdlet. It turns its parameters into a ChatPostMessageRequest and posts it
 * through the client that SlackCommand builds from the connection. It then writes the returned
 * message, mapped by ModelMapper, to the pipeline. PowerShell checks that Channel and Text are
 * present and non-empty before any code here runs.
 */
using System.Management.Automation;
using Evmeto.Slack.Client;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Models;
using Evmeto.Slack.Helpers;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommunications.Send, "SlackMessage", DefaultParameterSetName = "Default")]
    [OutputType(typeof(Message))]
    public sealed class SendMessageCommand : SlackCommand
    {
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Channel { get; set; }

        [Parameter(ParameterSetName = "Default")]
        public string Emoji { get; set; }

        [Parameter(ParameterSetName = "Default")]
        public string Icon { get; set; }

        [Parameter(ParameterSetName = "Default")]
        public SwitchParameter ReplyBroadcast { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Text { get; set; }

        [Parameter(ParameterSetName = "Default")]
        public string Thread { get; set; }

        private ChatPostMessageRequest CreateRequest()
        {
            // Optional parameters that were not supplied stay null and are copied as null;
            // LinkNames is forced to true.
            var request = new ChatPostMessageRequest(Channel)
            {
                IconEmoji = Emoji,
                IconUrl = Icon,
                Text = Text,
                LinkNames = true,
                ThreadTs = Thread
            };

            // Assigned only when the switch is given, so without it the request keeps its own
            // default instead of an explicit false.
            if (ReplyBroadcast.IsPresent)
            {
                request.ReplyBroadcast = ReplyBroadcast;
            }

            return request;
        }

        private protected override void ProcessRecord(ISlackClient client)
        {
            var request = CreateRequest();

            // The response passes through ValidOrThrow before its Message is read.
            var response = client.Chat.PostMessage(request).ValidOrThrow();
            
            WriteSlackObject(response.Message);
        }
    }
}
