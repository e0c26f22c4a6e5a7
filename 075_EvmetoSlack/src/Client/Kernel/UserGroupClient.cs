using System;
using System.Threading.Tasks;
using EnsureThat;
using Flurl.Http;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client.Kernel
{
    /// <summary>
    /// Provides access to the usergroups.* methods.
    /// </summary>
    internal sealed class UserGroupClient : SlackClientBase, IUserGroupsClient
    {
        public UserGroupClient(string token)
            : base(token)
        {
        }

        public UserGroupsListResponse List(Action<IUserGroupsListRequestBuilder> action)
        {
            var builder = new UserGroupsListRequestBuilder();
            // EnsureThat throws on a null action before the builder is used. The filled builder
            // then goes to ListAsync as the request.
            Ensure.Any.IsNotNull(action).Invoke(builder);

            return Run(() => ListAsync(builder));
        }

        public async Task<UserGroupsListResponse> ListAsync(UserGroupsListRequest request)
        {
            Ensure.Any.IsNotNull(request, nameof(request));

            // The fields go form-encoded in a POST. ConfigureAwait(false) keeps the continuation
            // off the caller's captured context.
            return await WithMethod("usergroups.list")
                .PostUrlEncodedAsync(request.GetUrlEncodedContent())
                .ReceiveJson<UserGroupsListResponse>()
                .ConfigureAwait(false);
        }
    }
}
