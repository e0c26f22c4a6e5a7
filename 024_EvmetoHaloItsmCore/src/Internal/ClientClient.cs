/*
 * Client lookups against the resource URL, each offered both as an async call and as a blocking
 * call that runs the async version inside AsyncContext.
 */
using Flurl;
using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.HaloItsm.Core.Models;
using Nito.AsyncEx;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evmeto.HaloItsm.Core.Internal
{
    internal sealed class ClientClient : ResourceClientBase, IClientClient
    {
        public ClientClient(Url resourceUrl, IAuthenticator authenticator) : base(resourceUrl, ResourceTypes.Client, authenticator)
        {
        }


        public Client Get(int id)
        {
            // AsyncContext.Run drives the task on its own single-threaded context, so the caller
            // blocks until the result is ready.
            return AsyncContext.Run(async () => await GetAsync(id));
        }

        public async Task<Client> GetAsync(int id)
        {
            return await GetResourceAsync<Client>(id).ConfigureAwait(false);
        }

        public IList<Client> List(ListClientsRequest request = null)
        {
            return AsyncContext.Run(async () => await ListAsync(request));
        }

        public async Task<IList<Client>> ListAsync(ListClientsRequest request = null)
        {
            try
            {
                // Appends the request's parameters to the URL, fetches the JSON body as a
                // ListClientsResponse and returns only its Clients list.
                var response = await ResourceUrl.AppendRequestParams(request).GetJsonAsync<ListClientsResponse>(GenerateAccessToken).ConfigureAwait(false);
                return response.Clients;
            }
            catch (Flurl.Http.FlurlHttpException e)
            {
                // HTTP failures surface as the exception produced by the base helper, not as the
                // Flurl exception.
                throw await ListResourcesException(e);
            }
        }
    }
}
