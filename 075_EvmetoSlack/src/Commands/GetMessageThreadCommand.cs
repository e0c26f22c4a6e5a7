/*
 * Fetches every message in one thread of a channel by following reply cursors until the service
 * reports no more, then writes them together. The two GetReplies overloads differ only in whether
 * a cursor is sent, so the first call has none. There is no limit parameter, so the whole thread
 * is read.
 */
using Evmeto.Slack.Client.Data;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Helpers;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Get, "SlackMessageThread")]
    [OutputType(typeof(Models.Message))]
    public sealed class GetMessageThreadCommand : SlackCommand
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string? ChannelId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string? Thread { get; set; }

        private ConversationsRepliesResponse GetReplies(Client.ISlackClient client)
        {
            return client.Conversations.Replies(request => request.Channel(ChannelId!).Thread(Thread!)).ValidOrThrow();
        }

        private ConversationsRepliesResponse GetReplies(Client.ISlackClient client, string cursor)
        {
            return client.Conversations.Replies(request => request.Channel(ChannelId!).Thread(Thread!).Cursor(cursor)).ValidOrThrow();
        }


        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            var response = GetReplies(client);
            var results = new List<MessageDto>();
            results.AddRange(response.Messages);

            // Each pass takes its cursor from the previous response, and all pages stay in memory
            // until the loop ends.
            while (response.HasMore)
            {
                var cursor = response.ResponseMetadata.NextCursor;
                response = GetReplies(client, cursor);
                results.AddRange(response.Messages);
            }

            WriteSlackObjects(results);
        }
    }
}
