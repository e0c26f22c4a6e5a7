/*
 * Fluent builder for ConversationsCreateRequest. Name must be non-null and non-empty, while
 * Private and Team store their argument unchecked. The implicit conversion returns the same
 * request object the builder keeps filling.
 */
using System;
using EnsureThat;
using Evmeto.Slack.Helpers;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsCreateRequestBuilder : IConversationsCreateRequestBuilder
    {
        private readonly ConversationsCreateRequest _request = new ConversationsCreateRequest();

        public IConversationsCreateRequestBuilder Name(string value)
        {
            _request.Name = Ensure.String.IsNotNullOrEmpty(value);
            return this;
        }

        /// <summary>
        /// Without an argument it marks the conversation private; if it is never called, IsPrivate
        /// stays null.
        /// </summary>
        public IConversationsCreateRequestBuilder Private(bool value = true)
        {
            _request.IsPrivate = value;
            return this;
        }

        /// <summary>
        /// Null is accepted and ends up as a JSON null.
        /// </summary>
        public IConversationsCreateRequestBuilder Team(string value)
        {
            _request.TeamId = value;
            return this;
        }

        public static implicit operator ConversationsCreateRequest(ConversationsCreateRequestBuilder builder)
        {
            Ensure.Any.IsNotNull(builder);

            return builder._request;
        }
    }
}
