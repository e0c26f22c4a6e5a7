using System;
using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IConversationsHistoryRequestBuilder
    {
        /// <summary>
        /// Only messages after this Unix timestamp will be included in results
        /// </summary>
        IConversationsHistoryRequestBuilder After(DateTimeOffset? value);

        /// <summary>
        /// Only messages before this Unix timestamp will be included in results.
        /// </summary>
        IConversationsHistoryRequestBuilder Before(DateTimeOffset? value);

        /// <summary>
        /// Paginate through collections of data by setting the cursor parameter to a next_cursor attribute returned by a previous request's response_metadata. Default value fetches the first “page” of the collection.
        /// </summary>
        IConversationsHistoryRequestBuilder Cursor(string value);

        /// <summary>
        /// Include messages with latest or oldest timestamp in results.
        /// </summary>
        IConversationsHistoryRequestBuilder Inclusive(bool value = true);

        /// <summary>
        /// End of time range of messages to include in results.
        /// </summary>
        IConversationsHistoryRequestBuilder Latest(string value);

        /// <summary>
        /// The maximum number of items to return.
        /// </summary>
        IConversationsHistoryRequestBuilder Limit(int value);

        /// <summary>
        /// Start of time range of messages to include in results.
        /// </summary>
        IConversationsHistoryRequestBuilder Oldest(string value);

        /// <summary>
        /// Required. Conversation ID to fetch history for.
        /// </summary>
        IConversationsHistoryRequestBuilder Channel(string value);
    }
}
