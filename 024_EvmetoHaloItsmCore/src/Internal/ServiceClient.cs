/*
 * Lists services with one authenticated GET on the resource URL, taking no filters. A blocking
 * version runs it through AsyncContext.Run.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Internal.Models;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    internal sealed class ServiceClient : ResourceClientBase, IServiceClient
    {
        public ServiceClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Service, authenticator)
        {
        }

        public IList<Service> List()
        {
            return AsyncContext.Run(this.ListAsync);
        }

        public async Task<IList<Service>> ListAsync()
        {
            try
            {
                // The reply is a wrapper object, and only its Services list is handed back.
                var response = await this.ResourceUrl.GetJsonAsync<ListServicesResponse>(this.GenerateAccessToken).ConfigureAwait(false);

                return response.Services;
            }
            catch (FlurlHttpException e)
            {
                // Flurl HTTP errors are turned into the base class's list error and thrown.
                throw await this.ListResourcesException(e);
            }
        }
    }
}
