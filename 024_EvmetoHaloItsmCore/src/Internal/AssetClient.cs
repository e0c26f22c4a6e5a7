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
    /// Client for assets; the list endpoint wraps its array in ListAssetsResponse.
    /// </summary>
    internal sealed class AssetClient : ResourceClientBase, IAssetClient
    {
        public AssetClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Asset, authenticator)
        {
        }

        public Asset Get(int id)
        {
            return AsyncContext.Run(async () => await this.GetResourceAsync<Asset>(id).ConfigureAwait(false));
        }

        public IList<Asset> List(ListAssetsRequest request = null)
        {
            // This is a synchronous wrapper run on AsyncContext, like the other clients.
            return AsyncContext.Run(async () => await this.ListAsync(request));
        }

        public async Task<IList<Asset>> ListAsync(ListAssetsRequest request = null)
        {
            try
            {
                // Unlike agents, the assets endpoint wraps its array, so the list is read from
                // ListAssetsResponse.Assets.
                var response = await this.ResourceUrl.AppendRequestParams(request).GetJsonAsync<ListAssetsResponse>(this.GenerateAccessToken).ConfigureAwait(false);

                return response.Assets;
            }
            catch (FlurlHttpException e)
            {
                // HTTP failures are rethrown as the shared list error, built asynchronously from
                // the response.
                throw await this.ListResourcesException(e);
            }
        }
    }
}
