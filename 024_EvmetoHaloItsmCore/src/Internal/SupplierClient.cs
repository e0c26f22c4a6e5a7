/*
 * Fetches suppliers by id through the base class, or as a filtered list built from a
 * ListSuppliersRequest. Each has a blocking wrapper over AsyncContext.Run.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Internal.Models;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    internal sealed class SupplierClient : ResourceClientBase, ISupplierClient
    {
        public SupplierClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Supplier, authenticator)
        {
        }

        public Supplier Get(int id)
        {
            return AsyncContext.Run(async () => await this.GetAsync(id));
        }

        public async Task<Supplier> GetAsync(int id)
        {
            return await this.GetResourceAsync<Supplier>(id).ConfigureAwait(false);
        }

        public IList<Supplier> List(ListSuppliersRequest request = null)
        {
            return AsyncContext.Run(async () => await this.ListAsync(request));
        }

        public async Task<IList<Supplier>> ListAsync(ListSuppliersRequest request = null)
        {
            try
            {
                // Filter properties marked with QueryParamAttribute become query parameters, and
                // with no request the URL is sent unchanged. The response wrapper's Suppliers list
                // is returned.
                var response = await this.ResourceUrl.AppendRequestParams(request).GetJsonAsync<ListSuppliersResponse>(this.GenerateAccessToken).ConfigureAwait(false);

                return response.Suppliers;
            }
            catch (FlurlHttpException e)
            {
                // Instead of the raw FlurlHttpException, callers get the exception the base class
                // builds for a failed list.
                throw await this.ListResourcesException(e);
            }
        }
    }
}
