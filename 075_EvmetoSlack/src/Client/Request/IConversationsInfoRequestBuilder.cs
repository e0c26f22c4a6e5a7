using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IConversationsInfoRequestBuilder
    {
        /// <summary>
        /// Required. Conversation ID to learn more about.
        /// </summary>
        IConversationsInfoRequestBuilder Channel(string value);

        /// <summary>
        /// Set this to true to receive the locale for this conversation.
        /// </summary>
        IConversationsInfoRequestBuilder IncludeLocale(bool value = true);

        /// <summary>
        /// Set to true to include the member count for the specified conversation.
        /// </summary>
        IConversationsInfoRequestBuilder IncludeNumMembers(bool value = true);
    }
}
