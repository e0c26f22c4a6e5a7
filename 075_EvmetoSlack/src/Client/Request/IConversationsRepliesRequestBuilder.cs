using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IConversationsRepliesRequestBuilder
    {
        /// <summary>
        /// Required. Conversation ID to fetch thread from.
        /// </summary>
        ConversationsRepliesRequestBuilder Channel(string value);

        /// <summary>
        /// Paginate through collections of data by setting the cursor parameter to a next_cursor attribute returned by a previous request's response_metadata. 
        /// </summary>
        ConversationsRepliesRequestBuilder Cursor(string value);

        /// <summary>
        /// Required. Unique identifier of a thread's parent message.
        /// </summary>
        ConversationsRepliesRequestBuilder Thread(string value);
    }
}
