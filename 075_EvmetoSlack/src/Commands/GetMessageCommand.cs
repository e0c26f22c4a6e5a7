/*
 * Gets single Slack messages by channel and timestamp as a PowerShell cmdlet. For each timestamp
 * given directly or from the pipeline, it asks conversation history for at most one message no
 * newer than that timestamp. A failed response throws through ValidOrThrow. The message is written
 * only when its timestamp matches, so a missing message produces no output rather than an error.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.Slack.Client;
using Evmeto.Slack.Helpers;
using Evmeto.Slack.Models;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Get, "SlackMessage", DefaultParameterSetName = "Default")]
    [OutputType(typeof(Message))]
    public sealed class GetMessageCommand : SlackCommand
    {
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ChannelId { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] Timestamp { get; set; }

        private protected override void ProcessRecord(ISlackClient client)
        {
            foreach (var item in Timestamp)
            {
                var s = client.Conversations.History(request => request
                        .Channel(ChannelId)
                        .Latest(item)
                        .Inclusive(true)
                        .Limit(1))
                    .ValidOrThrow();
                // The history call returns the newest message at or before the timestamp, which
                // can be an older message when none exists at that exact time. Checking the match
                // here keeps that neighbour from being returned.
                var raw = s.Messages
                    .FirstOrDefault(x => x.Timestamp.Equals(item, StringComparison.OrdinalIgnoreCase));

                if (raw != null)
                {
                    WriteSlackObject(raw);
                }
            }
        }
    }
}
