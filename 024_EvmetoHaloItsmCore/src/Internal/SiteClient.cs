namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Internal.Models;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    /// <summary>
    /// Client for sites; the list endpoint wraps its array in ListSitesResponse.
    /// </summary>
    internal sealed class SiteClient : ResourceClientBase, ISiteClient
    {
        public SiteClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Site, authenticator)
        {
        }

        public Site Get(int id)
        {
            return AsyncContext.Run(async () => await this.GetResourceAsync<Site>(id).ConfigureAwait(false));
        }

        public IList<Site> List(ListSitesRequest request = null)
        {
            // The sync wrapper runs on AsyncContext so blocking callers don't deadlock.
            return AsyncContext.Run(async () => await this.ListAsync(request));
        }

        public async Task<IList<Site>> ListAsync(ListSitesRequest request = null)
        {
            try
            {
                // The sites endpoint wraps its array, so the list is read from
                // ListSitesResponse.Sites.
                var response = await this.ResourceUrl.AppendRequestParams(request).GetJsonAsync<ListSitesResponse>(this.GenerateAccessToken).ConfigureAwait(false);

                return response.Sites;
            }
            catch (FlurlHttpException e)
            {
                // List failures are turned into the shared list exception.
                throw await this.ListResourcesException(e);
            }
        }
    }
}
