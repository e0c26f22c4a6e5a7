using System;
using System.Threading.Tasks;
using EnsureThat;
using Flurl.Http;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client.Kernel
{
    /// <summary>
    /// Provides access to the users.* methods.
    /// </summary>
    internal sealed class UsersClient : SlackClientBase, IUsersClient
    {
        public UsersClient(string token)
            : base(token)
        {
        }

        /// <summary>
        /// Builds the request through the callback, then runs the async call through Run. A null
        /// action throws before anything is sent.
        /// </summary>
        public UsersInfoResponse Info(Action<IUsersInfoRequestBuilder> action)
        {
            var builder = new UsersInfoRequestBuilder();
            Ensure.Any.IsNotNull(action).Invoke(builder);

            return Run(() => InfoAsync(builder));
        }

        public async Task<UsersInfoResponse> InfoAsync(UsersInfoRequest request)
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // The request fields are posted form-encoded to users.info, and the JSON answer is
            // read as UsersInfoResponse.
            return await WithMethod("users.info")
                .PostUrlEncodedAsync(request.GetUrlEncodedContent())
                .ReceiveJson<UsersInfoResponse>()
                .ConfigureAwait(false);
        }

        public UsersListResponse List(Action<IUsersListRequestBuilder> action)
        {
            var builder = new UsersListRequestBuilder();
            Ensure.Any.IsNotNull(action).Invoke(builder);

            return Run(() => ListAsync(builder));
        }

        public async Task<UsersListResponse> ListAsync(UsersListRequest request)
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // Same form as InfoAsync; only the method name and the response type differ.
            return await WithMethod("users.list")
                .PostUrlEncodedAsync(request.GetUrlEncodedContent())
                .ReceiveJson<UsersListResponse>()
                .ConfigureAwait(false);
        }
    }
}
