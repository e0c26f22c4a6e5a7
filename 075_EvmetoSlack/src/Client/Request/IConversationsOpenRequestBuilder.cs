using System.Collections.Generic;
using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IConversationsOpenRequestBuilder
    {
        /// <summary>
        /// Resume a conversation by supplying an im or mpim's ID. Or provide the users field instead.
        /// </summary>
        IConversationsOpenRequestBuilder Channel(string value);

        /// <summary>
        /// Required. Comma separated lists of users. If only one user is included, this creates a 1:1 DM. The ordering of the users is preserved whenever a multi-person direct message is returned. Supply a channel when not supplying users.
        /// </summary>
        IConversationsOpenRequestBuilder Users(params string[] items);

        /// <summary>
        /// Required. Comma separated lists of users. If only one user is included, this creates a 1:1 DM. The ordering of the users is preserved whenever a multi-person direct message is returned. Supply a channel when not supplying users.
        /// </summary>
        IConversationsOpenRequestBuilder Users(IEnumerable<string> items);
    }
}
