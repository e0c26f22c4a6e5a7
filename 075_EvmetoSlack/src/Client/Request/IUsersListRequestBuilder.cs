using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IUsersListRequestBuilder
    {
        /// <summary>
        /// The maximum number of items to return. Fewer than the requested number of items may be returned, even if the end of the list hasn't been reached. Must be an integer no larger than 1000.
        /// </summary>
        IUsersListRequestBuilder Limit(int value);

        /// <summary>
        /// Paginate through collections of data by setting the cursor parameter to a next_cursor attribute returned by a previous request's response_metadata. 
        /// </summary>
        IUsersListRequestBuilder Cursor(string value);

        /// <summary>
        /// encoded team id, required if org token is used
        /// </summary>
        IUsersListRequestBuilder Team(string value);

        /// <summary>
        /// Set this to true to receive the locale for users. Defaults to false
        /// </summary>
        IUsersListRequestBuilder IncludeLocale(bool value = true);
    }
}
