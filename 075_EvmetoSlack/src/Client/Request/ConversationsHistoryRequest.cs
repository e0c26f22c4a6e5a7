/*
 * Builds the form-style parameter set for a conversation history call. Channel, inclusive and
 * limit are always sent. Cursor, latest and oldest are added only when IsNotNullOrEmpty holds, so
 * an unset bound or a first-page request leaves that key out entirely.
 */
using System.Dynamic;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsHistoryRequest : UrlEncodedSlackRequest
    {
        public ConversationsHistoryRequest()
        {
            // Default page size of 100 unless a builder or caller overrides it.
            Limit = 100;
        }

        public string Channel { get; set; }

        public bool Inclusive { get; set; }

        public string Latest { get; set; }

        public string Oldest { get; set; }

        public string Cursor { get; set; }

        public int Limit { get; set; }

        public override object GetUrlEncodedContent()
        {
#pragma warning disable IDE1006 // Naming Styles
            dynamic content = new ExpandoObject();
            content.channel = Channel;
            content.inclusive = Inclusive;
            content.limit = Limit;

            if (Cursor.IsNotNullOrEmpty())
            {
                content.cursor = Cursor;
            }

            if (Latest.IsNotNullOrEmpty())
            {
                content.latest = Latest;
            }

            if (Oldest.IsNotNullOrEmpty())
            {
                content.oldest = Oldest;
            }
#pragma warning restore IDE1006 // Naming Styles

            return content;
        }
    }
}
