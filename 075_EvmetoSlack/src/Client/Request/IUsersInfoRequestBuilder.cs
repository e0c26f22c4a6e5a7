using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IUsersInfoRequestBuilder
    {
        /// <summary>
        /// Required. User to get info on.
        /// </summary>
        IUsersInfoRequestBuilder User(string value);

        /// <summary>
        /// Set this to true to receive the locale for this user. Defaults to false
        /// </summary>
        IUsersInfoRequestBuilder IncludeLocale(bool value = true);
    }
}
