using System.Collections.Generic;
using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IConversationsListRequestBuilder
    {
        /// <summary>
        /// Paginate through collections of data by setting the cursor parameter to a next_cursor attribute returned by a previous request's response_metadata. Default value fetches the first “page” of the collection.
        /// </summary>
        IConversationsListRequestBuilder Cursor(string value);

        /// <summary>
        /// Set to true to exclude archived channels from the list
        /// </summary>
        IConversationsListRequestBuilder ExcludeArchived(bool value = true);

        /// <summary>
        /// The maximum number of items to return.
        /// </summary>
        IConversationsListRequestBuilder Limit(int value);

        /// <summary>
        /// Encoded team id to list channels in, required if org token is used
        /// </summary>
        IConversationsListRequestBuilder Team(string value);

        /// <summary>
        /// Mix and match channel types by providing a comma-separated list of any combination of public_channel, private_channel, mpim, im
        /// </summary>
        IConversationsListRequestBuilder Types(IEnumerable<string> values);
    }
}
