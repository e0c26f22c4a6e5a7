/*
 * Sends the Slack chat methods (delete, post ephemeral, post message, schedule message, update) as
 * JSON POST requests and reads each JSON reply into a typed response. Most operations come in
 * three forms that chain together. A builder-callback overload creates a fresh builder, lets the
 * caller fill it, and passes it on as the request. The synchronous overload hands the async one to
 * Run, inherited from SlackClientBase, and returns its result. The async method starts the call
 * with WithMethod, adds the JSON content type, posts the request and awaits the typed reply.
 * Update has no builder overload.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using EnsureThat;
using Flurl.Http;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client.Kernel
{
    /// <summary>
    /// Provides access to Chat API methods.
    /// </summary>
    internal sealed class ChatClient : SlackClientBase, IChatClient
    {
        public ChatClient(string token)
            : base(token)
        {
        }

#pragma warning disable MA0047 // Declaration accessibility
        /// <summary>
        /// The callback runs against a new builder before anything is sent, so whatever it sets
        /// becomes the request body. The builder itself is then passed to the request overload, so
        /// a builder has to be usable wherever a ChatDeleteRequest is expected.
        /// </summary>
        public ChatDeleteResponse Delete(Action<IChatDeleteRequestBuilder> request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            var builder = new ChatDeleteRequestBuilder();
            request(builder);

            return Delete(builder);
        }

#pragma warning disable MA0047 // Declaration accessibility
        /// <summary>
        /// Gives the caller the response of DeleteAsync without an await by passing that call to
        /// Run.
        /// </summary>
        public ChatDeleteResponse Delete(ChatDeleteRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            return Run(() => DeleteAsync(request));
        }

        public async Task<ChatDeleteResponse> DeleteAsync(ChatDeleteRequest request)
        {
            // A null request throws ArgumentNullException before any HTTP call is made.
            Ensure.Any.IsNotNull(request, nameof(request));

            // Adds the chat.delete method name and the bearer token, sets the content type to JSON
            // with UTF-8 and serializes the body using the global settings from SlackClientBase,
            // so null and default-valued members are dropped. ConfigureAwait(false) keeps the
            // continuation off the caller's synchronization context, which matters because the
            // synchronous overloads wait on this task.
            return await WithMethod("chat.delete")
                .WithJsonContentType()
                .PostJsonAsync(request)
                .ReceiveJson<ChatDeleteResponse>()
                .ConfigureAwait(false);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public ChatPostEphemeralResponse PostEphemeral(Action<IChatPostEphemeralRequestBuilder> request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            var builder = new ChatPostEphemeralRequestBuilder();
            // The callback fills the ephemeral-message builder before it is passed on as the
            // request.
            request(builder);

            return PostEphemeral(builder);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public ChatPostEphemeralResponse PostEphemeral(ChatPostEphemeralRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            return Run(() => PostEphemeralAsync(request));
        }

        public async Task<ChatPostEphemeralResponse> PostEphemeralAsync(ChatPostEphemeralRequest request)
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // Same JSON flow as DeleteAsync, posting to chat.postEphemeral.
            return await WithMethod("chat.postEphemeral")
                .WithJsonContentType()
                .PostJsonAsync(request)
                .ReceiveJson<ChatPostEphemeralResponse>()
                .ConfigureAwait(false);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public ChatPostMessageResponse PostMessage(Action<IChatPostMessageRequestBuilder> action)
#pragma warning restore MA0047 // Declaration accessibility
        {
            var builder = new ChatPostMessageRequestBuilder();
            action(builder);

            return PostMessage(builder);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public ChatPostMessageResponse PostMessage(ChatPostMessageRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            return Run(() => PostMessageAsync(request));
        }

        public async Task<ChatPostMessageResponse> PostMessageAsync(ChatPostMessageRequest request)
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // Same JSON flow, posting to chat.postMessage and reading a ChatPostMessageResponse.
            return await WithMethod("chat.postMessage")
                .WithJsonContentType()
                .PostJsonAsync(request)
                .ReceiveJson<ChatPostMessageResponse>()
                .ConfigureAwait(false);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public ChatScheduleMessageResponse ScheduleMessage(Action<IChatScheduleMessageRequestBuilder> request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            var builder = new ChatScheduleMessageRequestBuilder();
            request(builder);

            return ScheduleMessage(builder);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public ChatScheduleMessageResponse ScheduleMessage(ChatScheduleMessageRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            return Run(() => ScheduleMessageAsync(request));
        }

        public async Task<ChatScheduleMessageResponse> ScheduleMessageAsync(ChatScheduleMessageRequest request)
        {
            // Sets the same JSON content-type value as WithJsonContentType, written out inline.
            return await WithMethod("chat.scheduleMessage")
                .WithHeader("Content-Type", "application/json; charset=utf-8")
                .PostJsonAsync(request)
                .ReceiveJson<ChatScheduleMessageResponse>()
                .ConfigureAwait(false);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public ChatUpdateResponse Update(ChatUpdateRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            return Run(() => UpdateAsync(request));
        }

        public async Task<ChatUpdateResponse> UpdateAsync(ChatUpdateRequest request)
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // Posts to chat.update with the JSON content type written inline, as
            // ScheduleMessageAsync does.
            return await WithMethod("chat.update")
                .WithHeader("Content-Type", "application/json; charset=utf-8")
                .PostJsonAsync(request)
                .ReceiveJson<ChatUpdateResponse>()
                .ConfigureAwait(false);
        }
    }
}
