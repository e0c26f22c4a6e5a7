/*
 * Schedules one message for a channel and writes the scheduled message ID that the service
 * returns. The send time is either an absolute DateTime in the default set or a TimeSpan added to
 * the current local time in the Timespan set. Channel, Text, Thread and ReplyBroadcast are shared
 * by both sets.
 */
using System;
using System.Management.Automation;
using Evmeto.Slack.Helpers;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommunications.Send, "SlackScheduledMessage", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(string))]
    public sealed class SendScheduledMessageCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [Parameter(Mandatory = true, ParameterSetName = "Timespan")]
        [ValidateNotNullOrEmpty]
        public string? Channel { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNull]
        public DateTimeOffset DateTime { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        [Parameter(Mandatory = false, ParameterSetName = "Timespan")]
        public SwitchParameter ReplyBroadcast { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [Parameter(Mandatory = true, ParameterSetName = "Timespan")]
        [ValidateNotNullOrEmpty]
        public string? Text { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        [Parameter(Mandatory = false, ParameterSetName = "Timespan")]
        public string? Thread { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "Timespan")]
        public TimeSpan TimeSpan { get; set; }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            // Worked example: TimeSpan 00:30:00 run at 09:00 +02:00 local time gives a PostAt of
            // 09:30 +02:00. The time is taken when this line runs, not when parameters are bound.
            var dateTime = ParameterSetName.Equals(DefaultParameterSetName) ? DateTime : System.DateTimeOffset.Now.Add(TimeSpan);

            // ReplyBroadcast is a switch, so leaving it out sends false; Thread is sent as null
            // when not given.
            var response = client.Chat.ScheduleMessage(request => request.Channel(Channel!).PostAt(dateTime).Text(Text!).ReplyBroadcast(ReplyBroadcast).Thread(Thread)).ValidOrThrow();
            WriteObject(response.ScheduledMessageId);
        }
    }
}
