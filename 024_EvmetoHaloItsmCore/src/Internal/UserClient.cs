/*
 * Serves the user endpoint. Get reuses the base single-resource GET, while listing sends the
 * request's parameters and unwraps a response object. The synchronous methods run their async
 * counterparts to completion with AsyncContext.Run.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Internal.Models;
    using Evmeto.HaloItsm.Core.Models;

    internal sealed class UserClient : ResourceClientBase, IUserClient
    {
        public UserClient(Url resourceUrl, IAuthenticator authenticator)
            : base(resourceUrl, ResourceTypes.User, authenticator)
        {
        }

        public User Get(int id)
        {
            // AsyncContext.Run blocks the caller on a single-threaded context until the task
            // finishes, then rethrows any exception the task raised.
            return Nito.AsyncEx.AsyncContext.Run(async () => await GetUserAsync(id));
        }

        public IList<User> List(ListUsersRequest request = null)
        {
            return Nito.AsyncEx.AsyncContext.Run(async () => await ListUsersAsync(request));
        }

        public async Task<User> GetUserAsync(int id)
        {
            return await this.GetResourceAsync<User>(id).ConfigureAwait(false);
        }

        public async Task<IList<User>> ListUsersAsync(ListUsersRequest request = null)
        {
            try
            {
                var response = await this.ResourceUrl
                    .AppendRequestParams(request)
                    .GetJsonAsync<ListUsersResponse>(this.GenerateAccessToken)
                    .ConfigureAwait(false);

                // The list endpoint returns an object holding a Users collection rather than a
                // bare array, so ListResourcesAsync cannot be reused here.
                return response.Users;
            }
            catch (FlurlHttpException e)
            {
                throw await this.ListResourcesException(e);
            }
        }
    }
}
