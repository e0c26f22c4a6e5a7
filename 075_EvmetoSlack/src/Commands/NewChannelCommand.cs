/*
 * Creates one conversation with the given name, optionally private and in a given team, and writes
 * the created channel taken from the response.
 */
using Evmeto.Slack.Client.Data;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Helpers;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.New, "SlackChannel", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(Models.Channel))]
    public sealed class NewChannelCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string? Name { get; set; }

        /// <summary>
        /// When the parameter is omitted, the empty default is still passed to Team(), because
        /// validation only applies to values actually bound.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string TeamId { get; set; } = string.Empty;

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public SwitchParameter Private { get; set; }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            // Private is a switch, so leaving it out sends false.
            void RequestBuilder(IConversationsCreateRequestBuilder request) => request.Name(Name!).Team(TeamId).Private(Private);
            var response = client.Conversations.Create(RequestBuilder).ValidOrThrow();
            
            WriteSlackObject(response.Channel);
        }
    }
}
