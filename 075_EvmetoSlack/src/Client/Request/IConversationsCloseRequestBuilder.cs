using System.Net.Http;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    /// <inheritdoc />
    internal interface IConversationsCloseRequestBuilder
    {
        /// <summary>
        /// Required. Conversation to close.
        /// </summary>
        IConversationsCloseRequestBuilder Channel(string value);
    }
}
