/*
 * Fluent builder for an open request that starts with return_im set to false and hands out its
 * single instance by implicit conversion.
 */
using EnsureThat;
using Evmeto.Slack.Helpers;
using System.Collections.Generic;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsOpenRequestBuilder : IConversationsOpenRequestBuilder
    {
        private readonly ConversationsOpenRequest _request = new ConversationsOpenRequest { ReturnFullChannel = false };

        public IConversationsOpenRequestBuilder Channel(string value)
        {
            _request.Channel = Ensure.String.IsNotNullOrEmpty(value, nameof(value));
            return this;
        }

        public static implicit operator ConversationsOpenRequest(ConversationsOpenRequestBuilder builder) =>
            Ensure.Any.IsNotNull(builder, nameof(builder))._request;

        /// <summary>
        /// Both overloads reject a null collection, then join the entries through
        /// StringEx.ToCommaSeparatedList; a later call replaces the earlier users rather than
        /// adding to them.
        /// </summary>
        public IConversationsOpenRequestBuilder Users(params string[] items)
        {
            Ensure.Any.IsNotNull(items, nameof(items));
            _request.Users = StringEx.ToCommaSeparatedList(items);

            return this;
        }

        public IConversationsOpenRequestBuilder Users(IEnumerable<string> items)
        {
            Ensure.Any.IsNotNull(items, nameof(items));
            _request.Users = StringEx.ToCommaSeparatedList(items);

            return this;
        }
    }
}
