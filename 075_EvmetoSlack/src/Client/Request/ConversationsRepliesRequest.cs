/*
 * Builds the form fields for a conversation replies lookup as an ExpandoObject, mapping Thread to
 * the ts field.
 */
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsRepliesRequest : UrlEncodedSlackRequest
    {
        public string Channel { get; set; }

        public string Cursor { get; set; }

        public string Thread { get; set; }

        public override object GetUrlEncodedContent()
        {
            dynamic bodyContent = new System.Dynamic.ExpandoObject();

            bodyContent.channel = Channel;
            bodyContent.ts = Thread;

            // A null or empty Cursor adds no cursor field at all, rather than a blank one.
            if (Cursor.IsNotNullOrEmpty())
            {
                bodyContent.cursor = Cursor;
            }

            return bodyContent;
        }
    }
}
