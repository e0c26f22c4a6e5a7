using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IConversationsCreateRequestBuilder
    {
        /// <summary>
        /// Required. Name of the public or private channel to create
        /// </summary>
        IConversationsCreateRequestBuilder Name(string value);

        /// <summary>
        /// Create a private channel instead of a public one.
        /// </summary>
        IConversationsCreateRequestBuilder Private(bool value = true);

        /// <summary>
        /// Encoded team id to create the channel in, required if org token is used
        /// </summary>
        IConversationsCreateRequestBuilder Team(string value);
    }
}
