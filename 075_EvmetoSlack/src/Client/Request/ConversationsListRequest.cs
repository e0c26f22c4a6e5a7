/*
 * Assembles list parameters for conversations: limit is always sent, exclude_archived only when
 * true, and team, types and cursor only when they hold text.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Newtonsoft.Json;
using System.Dynamic;

namespace Evmeto.Slack.Client.Request
{
    internal class ConversationsListRequest : UrlEncodedSlackRequest
    {
        [JsonProperty("types")]
        public string Types { get; set; } = "public_channel";

        [JsonProperty("exlude_archived")]
        public bool ExcludeArchived { get; set; }

        [JsonProperty("team_id")]
        public string TeamId { get; set; }

        public string Cursor { get; set; }

        /// <summary>
        /// Stays zero unless set, and zero is still sent as limit.
        /// </summary>
        public int Limit { get; set; }

        public override object GetUrlEncodedContent()
        {
#pragma warning disable IDE1006 // Naming Styles
            dynamic content = new ExpandoObject();
            content.limit = Limit;

            if (ExcludeArchived)
            {
                content.exclude_archived = true;
            }

            if (TeamId.IsNotNullOrEmpty())
            {
                content.team_id = TeamId;
            }

            if (Types.IsNotNullOrEmpty())
            {
                content.types = Types;
            }

            if (Cursor.IsNotNullOrEmpty())
            {
                content.cursor = Cursor;
            }
#pragma warning restore IDE1006 // Naming Styles

            return content;
        }
    }
}
