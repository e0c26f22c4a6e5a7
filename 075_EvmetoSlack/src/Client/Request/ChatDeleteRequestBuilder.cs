/*
 * Fluent builder that fills one ChatDeleteRequest. Each setter rejects a null or empty value,
 * stores it and returns the builder. Assigning the builder to a ChatDeleteRequest variable yields
 * the request.
 */
using EnsureThat;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatDeleteRequestBuilder : IChatDeleteRequestBuilder
    {
        private readonly ChatDeleteRequest _request = new ChatDeleteRequest();

        public IChatDeleteRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        public IChatDeleteRequestBuilder Timestamp(string value)
        {
            _request.Timestamp = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        /// <summary>
        /// Returns the builder's own instance, not a copy, so later setter calls on the same
        /// builder still change the request already handed out.
        /// </summary>
        public static implicit operator ChatDeleteRequest(ChatDeleteRequestBuilder builder)
        {
            Ensure.Any.IsNotNull(builder);

            return builder._request;
        }
    }
}
