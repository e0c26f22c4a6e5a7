/*
 * Lists or looks up Slack conversations and writes them as channel objects. With the Info set,
 * each piped ID gets its own Info call with locale and member count, and the result is mapped to a
 * Channel model. Otherwise, List is paged by cursor, and each page is written as it arrives until
 * the service reports no more pages or the running count reaches Limit. The nested request builder
 * reads the local limit and cursor each time it is invoked, so updating them between calls
 * reshapes the next request.
 */
using Evmeto.Slack.Client.Data;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Helpers;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Get, "SlackChannel")]
    [OutputType(typeof(Models.Channel))]
    public sealed class GetChannelCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ParameterSetName = "Info")]
        [ValidateNotNullOrEmpty]
        public string[]? ChannelId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public SwitchParameter ExcludeArchived { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public int Limit { get; set; } = DefaultLimit;

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string TeamId { get; set; } = string.Empty;

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        [ValidateSet("public_channel", "private_channel", "mpim", "im")]
        public string[] MessageTypes { get; set; } = new[] { "public_channel" };

        private void GetConversationsList(Client.ISlackClient client)
        {
            // Each page asks for at most 100; for example, Limit 250 asks for 100 first. A Limit
            // of zero or below is sent as is, the first page is still written, and the loop then
            // never runs.
            var limit = System.Math.Min(100, Limit);
            string? cursor = null;

            // Every page carries the team, type and archive filters; later pages add the cursor.
            void RequestBuilder(IConversationsListRequestBuilder request)
            {
                request.ExcludeArchived(ExcludeArchived)
                    .Team(TeamId)
                    .Limit(limit)
                    .Types(MessageTypes);
                // The first request carries no cursor, because cursor is only assigned before the
                // later calls.
                if (cursor != null)
                    request.Cursor(cursor);
            }

            var response = client.Conversations.List(RequestBuilder).ValidOrThrow();

            var total = response.Channels.Count;
            WriteSlackObjects(response.Channels);

            // Worked example: Limit 250 with full pages gives total 100, then a request for
            // min(100, 150) = 100 and total 200, then min(100, 50) = 50 and total 250, which ends
            // the loop. Short pages just keep the loop going while HasMore holds.
            while (response.HasMore && total < Limit)
            {
                limit = System.Math.Min(100, Limit - total);
                cursor = response.ResponseMetadata.NextCursor;
                response = client.Conversations.List(RequestBuilder).ValidOrThrow();

                total += response.Channels.Count;
                WriteSlackObjects(response.Channels);
            }
        }

        private void GetConversationInfo(Client.ISlackClient client)
        {
            var mapper = new ModelMapper();
            foreach (var id in ChannelId!)
            {
                // The builder captures this iteration's id, so each Info call names only its own
                // channel.
                void RequestBuilder(IConversationsInfoRequestBuilder request) => request.Channel(id).IncludeLocale(true).IncludeNumMembers(true);
                var response = client.Conversations.Info(RequestBuilder) .ValidOrThrow();

                var channel = mapper.Map(response.Channel);
                WriteObject(channel);
            }
        }


        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            // Only the Info set is named here; any other set name falls through to the list path.
            if (ParameterSetName.Equals("Info"))
            {
                GetConversationInfo(client);
            }
            else
            {
                GetConversationsList(client);
            }
        }
    }
}
