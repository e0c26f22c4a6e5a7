/*
 * Wraps the Slack conversation methods (archive, close, create, history, info, list, open,
 * replies) for one token. Each operation has an async method that starts the call with WithMethod
 * or CreateJsonRequest and awaits a typed JSON reply. Synchronous overloads wait on that async
 * method, and builder-callback overloads, where present, fill a fresh builder and pass it on as
 * the request. Two body formats are used: archive, close, create and open post the request as
 * JSON, while history, info, list and replies post the form fields from the request's
 * GetUrlEncodedContent. The synchronous overloads wait either through Run or through
 * Task.Run(...).GetAwaiter().GetResult().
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
    /// Provides access to Slack conversation methods.
    /// </summary>
    internal sealed class ConversationsClient : SlackClientBase, IConversationsClient
    {
        public ConversationsClient(string token)
            : base(token)
        {
        }

#pragma warning disable MA0047 // Declaration accessibility
        /// <summary>
        /// Builds the request from a bare channel id. Ensure.String.IsNotNullOrEmpty throws for a
        /// null or empty id and otherwise returns it, so it can be assigned inline.
        /// </summary>
        public async Task<ConversationsArchiveResponse> ArchiveAsync(string channelId)
#pragma warning restore MA0047 // Declaration accessibility
        {
            var request = new ConversationsArchiveRequest
            {
                Channel = Ensure.String.IsNotNullOrEmpty(channelId),
            };

            // Any exception from the HTTP call or from reading the JSON reply reaches the caller
            // unchanged.
            return await WithMethod("conversations.archive")
                .PostJsonAsync(request)
                .ReceiveJson<ConversationsArchiveResponse>()
                .ConfigureAwait(false);
        }


#pragma warning disable MA0047 // Declaration accessibility
        /// <summary>
        /// Passes ArchiveAsync to Run so the caller gets the response without an await.
        /// </summary>
        public ConversationsArchiveResponse Archive(string channelId)
#pragma warning restore MA0047 // Declaration accessibility
        {
            return Run(() => ArchiveAsync(channelId));
        }


#pragma warning disable MA0047 // Declaration accessibility
        public async Task<ConversationsCloseResponse> CloseAsync(string channelId)
#pragma warning restore MA0047 // Declaration accessibility
        {
            // Only null is rejected here, so an empty id is still wrapped in a request and sent,
            // whereas Archive also rejects empty strings.
            Ensure.Any.IsNotNull(channelId, nameof(channelId));
            var request = new ConversationsCloseRequest(channelId);

            return await WithMethod("conversations.close")
                .WithJsonContentType()
                .PostJsonAsync(request)
                .ReceiveJson<ConversationsCloseResponse>()
                .ConfigureAwait(false);
        }

#pragma warning disable MA0047 // Declaration accessibility
        /// <summary>
        /// Passes CloseAsync to Run and returns its response.
        /// </summary>
        public ConversationsCloseResponse Close(string channelId)
#pragma warning restore MA0047 // Declaration accessibility
        {
            return Run(() => CloseAsync(channelId));
        }


        public async Task<ConversationsCreateResponse> CreateAsync(ConversationsCreateRequest request)
        {
            // A null request throws before the JSON body is built.
            Ensure.Any.IsNotNull(request, nameof(request));

            // Use JSON request here.
            return await WithMethod("conversations.create")
                .WithJsonContentType()
                .PostJsonAsync(request)
                .ReceiveJson<ConversationsCreateResponse>()
                .ConfigureAwait(false);
        }

        public ConversationsCreateResponse Create(Action<IConversationsCreateRequestBuilder> action)
        {
            var builder = new ConversationsCreateRequestBuilder();
            // Ensure.Any.IsNotNull returns the callback itself, so a null action throws before the
            // builder is used.
            Ensure.Any.IsNotNull(action).Invoke(builder);

            return Create(builder);
        }

        public ConversationsCreateResponse Create(ConversationsCreateRequest request)
        {
            // Task.Run moves the async call to the thread pool, so its awaits have no caller
            // synchronization context to return to. GetAwaiter().GetResult() blocks until the call
            // finishes and rethrows the original exception rather than an AggregateException.
            return Task.Run(async () => await CreateAsync(request)).GetAwaiter().GetResult();
        }



#pragma warning disable MA0047 // Declaration accessibility
        public async Task<ConversationsHistoryResponse> HistoryAsync(Action<IConversationsHistoryRequestBuilder> action)
#pragma warning restore MA0047 // Declaration accessibility
        {
            var builder = new ConversationsHistoryRequestBuilder();
            // The filled builder goes to the request overload below, so the same null check and
            // form encoding apply to it.
            Ensure.Any.IsNotNull(action).Invoke(builder);

            return await HistoryAsync(builder);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public async Task<ConversationsHistoryResponse> HistoryAsync(ConversationsHistoryRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // The body is sent as form fields from GetUrlEncodedContent rather than as JSON, so
            // the JSON serializer settings from SlackClientBase shape only the reply here.
            return await WithMethod("conversations.history")
                .PostUrlEncodedAsync(request.GetUrlEncodedContent())
                .ReceiveJson<ConversationsHistoryResponse>();
        }

        public ConversationsHistoryResponse History(Action<IConversationsHistoryRequestBuilder> action)
        {
            var builder = new ConversationsHistoryRequestBuilder();
            Ensure.Any.IsNotNull(action).Invoke(builder);

            return History(builder);
        }

        public ConversationsHistoryResponse History(ConversationsHistoryRequest request)
        {
            // Blocks on HistoryAsync through the thread pool, as Create does.
            return Task.Run(async () => await HistoryAsync(request)).GetAwaiter().GetResult();
        }

#pragma warning disable MA0047 // Declaration accessibility
        public async Task<ConversationsInfoResponse> InfoAsync(ConversationsInfoRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // Sent form-encoded from the request's own URL-encoded content, as History is.
            return await WithMethod("conversations.info")
                .PostUrlEncodedAsync(request.GetUrlEncodedContent())
                .ReceiveJson<ConversationsInfoResponse>()
                .ConfigureAwait(false);
        }

        public ConversationsInfoResponse Info(ConversationsInfoRequest request)
        {
            return Run(() => InfoAsync(request));
        }

        public ConversationsInfoResponse Info(Action<IConversationsInfoRequestBuilder> action)
        {
            var request = new ConversationsInfoRequestBuilder();

            // The builder variable is named request. It is filled by the callback and then passed
            // to the synchronous Info overload, which goes through Run.
            Ensure.Any.IsNotNull(action).Invoke(request);
            return Info(request);
        }


        public async Task<ConversationsListResponse> ListAsync(Action<IConversationsListRequestBuilder> action)
        {
            var request = new ConversationsListRequestBuilder();

            Ensure.Any.IsNotNull(action).Invoke(request);
            // Forwards the filled builder to the request overload.
            return await ListAsync(request);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public async Task<ConversationsListResponse> ListAsync(ConversationsListRequest request = null)
#pragma warning restore MA0047 // Declaration accessibility
        {
            // A missing request is replaced by a default ConversationsListRequest, so List() with
            // no arguments posts whatever form fields an empty request produces.
            request = request ?? new ConversationsListRequest();
            return await WithMethod("conversations.list")
                .PostUrlEncodedAsync(request.GetUrlEncodedContent())
                .ReceiveJson<ConversationsListResponse>()
                .ConfigureAwait(false);
        }

        public ConversationsListResponse List(Action<IConversationsListRequestBuilder> action)
        {
            var request = new ConversationsListRequestBuilder();

            Ensure.Any.IsNotNull(action).Invoke(request);
            return List(request);
        }

        public ConversationsListResponse List(ConversationsListRequest request = null)
        {
            // A null request is passed through unchanged, and ListAsync substitutes the default.
            return Task.Run(async () => await ListAsync(request)).GetAwaiter().GetResult();
        }

#pragma warning disable MA0047 // Declaration accessibility
        public async Task<ConversationsOpenResponse> OpenAsync(ConversationsOpenRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // CreateJsonRequest already sets the JSON content type, and WithJsonContentType
            // applies the same header value a second time.
            return await CreateJsonRequest("conversations.open")
                .WithJsonContentType()
                .PostJsonAsync(request)
                .ReceiveJson<ConversationsOpenResponse>()
                .ConfigureAwait(false);
        }

        public ConversationsOpenResponse Open(Action<IConversationsOpenRequestBuilder> action)
        {
            var request = new ConversationsOpenRequestBuilder();

            Ensure.Any.IsNotNull(action).Invoke(request);
            return Open(request);
        }

        public ConversationsOpenResponse Open(ConversationsOpenRequest request)
        {
            // Blocks on OpenAsync through the thread pool, as Create does.
            return Task.Run(async () => await OpenAsync(request)).GetAwaiter().GetResult();
        }


        public ConversationsRepliesResponse Replies(Action<IConversationsRepliesRequestBuilder> action)
        {
            var request = new ConversationsRepliesRequestBuilder();
            // Unlike the other builder overloads, this check is given the parameter name, so the
            // exception names action.
            Ensure.Any.IsNotNull(action, nameof(action)).Invoke(request);

            return Replies(request);
        }

#pragma warning disable MA0047 // Declaration accessibility
        public ConversationsRepliesResponse Replies(ConversationsRepliesRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            return Run(() => RepliesAsync(request));
        }

#pragma warning disable MA0047 // Declaration accessibility
        public async Task<ConversationsRepliesResponse> RepliesAsync(ConversationsRepliesRequest request)
#pragma warning restore MA0047 // Declaration accessibility
        {
            Ensure.Any.IsNotNull(request, nameof(request));
            // Posted as form fields from GetUrlEncodedContent, as History is.
            return await WithMethod("conversations.replies")
                .PostUrlEncodedAsync(request.GetUrlEncodedContent())
                .ReceiveJson<ConversationsRepliesResponse>()
                .ConfigureAwait(false);
        }
    }
}
