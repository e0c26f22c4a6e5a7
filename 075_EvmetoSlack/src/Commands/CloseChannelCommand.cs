using Evmeto.Slack.Helpers;
using Evmeto.Slack.Models;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    /// <summary>
    /// Archives channels given either as ids or as Channel objects and echoes each input back once
    /// it has been archived.
    /// </summary>
    [Cmdlet(VerbsCommon.Close, "SlackChannel", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(string), typeof(Channel))]
    public sealed class CloseChannelCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string[]? ChannelId { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true, ParameterSetName = "InputObject")]
        [ValidateNotNullOrEmpty]
        public Channel[]? Channel { get; set; }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            // Within one record, items are archived in input order, and each item is written only
            // after its own archive call succeeds; a refused call throws before the item is written.
            if (ParameterSetName == "InputObject")
            {
                foreach (var channel in Channel!)
                {
                    client.Conversations.Archive(channel.ChannelId).ValidOrThrow();
                    WriteObject(channel);
                }
            }
            else
            {
                foreach (var id in ChannelId!)
                {
                    client.Conversations.Archive(id).ValidOrThrow();
                    WriteObject(id);
                }
            }
        }
    }
}
