/*
 * Extension methods that turn a Slack response whose Ok flag is false into the exception built by
 * ExceptionFactory, and otherwise pass on the response or a value taken from it. The Task overload
 * awaits and then applies the synchronous check, so async and direct calls share one rule. The
 * channel helpers map a create-conversation response's channel to the model through a fresh
 * ModelMapper.
 */
using System.Threading.Tasks;
using EnsureThat;
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Models;

namespace Evmeto.Slack.Helpers
{
    internal static class SlackResponseEx
    {
        public static async Task<T> ValidOrThrow<T>(this Task<T> response)
            where T : SlackResponse
        {
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return (await response.ConfigureAwait(false)).ValidOrThrow();
        }

        public static T ValidOrThrow<T>(this T response)
            where T : SlackResponse
        {
            Ensure.Any.IsNotNull(response, nameof(response));

            if (!response.Ok)
            {
                throw ExceptionFactory.FromResponse(response);
            }

            return response;
        }

        public static Channel ChannelOrThrow(this ConversationsCreateResponse response)
        {
            Ensure.Any.IsNotNull(response, nameof(response));

            var mapper = new ModelMapper();
            return mapper.Map(response.ValidOrThrow().Channel);
        }

        /// <summary>
        /// Has no null check on response, and func runs only after Ok has been checked, so it never
        /// reads a failed response.
        /// </summary>
        public static TValue ValueOrThrow<TResponse, TValue>(
            this TResponse response,
            System.Func<TResponse, TValue> func)
            where TResponse : SlackResponse
        {
            if (!response.Ok)
            {
                throw ExceptionFactory.FromResponse(response);
            }

            return func(response);
        }

        /// <summary>
        /// Maps the channel without checking Ok. If the channel is null, the mapper's argument
        /// check throws rather than the response error being raised.
        /// </summary>
        public static Channel Channel(this ConversationsCreateResponse response)
        {
            var mapper = new ModelMapper();
            return mapper.Map(response.Channel);
        }
    }
}
