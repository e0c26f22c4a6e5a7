/*
 * Reads a channel's message history in pages and writes the collected messages once all pages are
 * in. The default set bounds the query with the After and Before date values, while the Timestamp
 * set passes Oldest, Latest and Inclusive as given; ChannelId and Limit belong to both.
 * ProcessRecord gathers every page into one list and asks each later page only for what is still
 * missing, capped at 100. The whole list is then mapped and written in one enumerated output.
 */
using Evmeto.Slack.Client.Data;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Get, "SlackChannelHistory", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(Models.Message))]
    public sealed class GetChannelHistoryCommand : SlackCommand
    {
        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public DateTimeOffset? After { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public DateTimeOffset? Before { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, ParameterSetName = DefaultParameterSetName)]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, ParameterSetName = "Timestamp")]
        [ValidateNotNullOrEmpty]
        public string? ChannelId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Timestamp")]
        public SwitchParameter Inclusive { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Timestamp")]
        public string? Latest { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Timestamp")]
        public string? Oldest { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        [Parameter(Mandatory = false, ParameterSetName = "Timestamp")]
        public int Limit { get; set; } = 100;

        /// <summary>
        /// Every page carries all filters, whichever parameter set was used; later pages add the
        /// cursor.
        /// </summary>
        private ConversationsHistoryResponse GetConversationHistory(Client.ISlackClient client, int limit, string? cursor = null)
        {
            // Every field, including a null cursor on the first page, is set in the chain on every
            // call.
            if (ParameterSetName == "Timestamp")
            {
                return client.Conversations.History(request => request.Channel(ChannelId!).Inclusive(Inclusive).Oldest(Oldest).Latest(Latest).Limit(limit).Cursor(cursor)).ValidOrThrow();
            }

            // Inclusive belongs only to the Timestamp set, so this branch always sends false.
            return client.Conversations.History(request => request.Channel(ChannelId!).Before(Before).After(After).Inclusive(false).Limit(limit).Cursor(cursor)).ValidOrThrow();
        }

        private void WriteMessages(IEnumerable<MessageDto> messages)
        {
            var mapper = new ModelMapper();
            // Passing true enumerates the mapped sequence, so each Message leaves as its own
            // pipeline object; one mapper serves the whole batch.
            WriteObject(messages.Select(x => mapper.Map(x)), true);
        }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            // Messages are buffered rather than written per page, so if a later page call throws,
            // none of the earlier pages reach the pipeline.
            var messages = new List<MessageDto>();

            var currentLimit = System.Math.Min(100, Limit);
            var response = GetConversationHistory(client, currentLimit);

            messages.AddRange(response.Messages);

            // Worked example: Limit 150 first asks for 100; if 100 return with HasMore, the next
            // call asks for min(100, 50) = 50, and a count of 150 ends the loop. With Limit 0 the
            // first page is still fetched and written.
            while (response.HasMore && messages.Count < Limit)
            {
                var cursor = response.ResponseMetadata.NextCursor;
                currentLimit = System.Math.Min(100, Limit - messages.Count);
                response = GetConversationHistory(client, currentLimit, cursor);

                messages.AddRange(response.Messages);
            }

            WriteMessages(messages);
        }
    }
}
