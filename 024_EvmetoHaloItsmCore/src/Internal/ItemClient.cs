/*
 * Reads items: single ones by id through the base class, and lists through a GET whose query
 * string comes from an ItemRequest. Each async method has a blocking twin that runs it through
 * AsyncContext.Run, which waits on the calling thread until the task finishes.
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

    internal sealed class ItemClient : ResourceClientBase, IItemClient
    {
        public ItemClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Item, authenticator)
        {
        }

        public Item Get(int id)
        {
            return AsyncContext.Run(async () => await this.GetAsync(id));
        }

        public async Task<Item> GetAsync(int id)
        {
            return await this.GetResourceAsync<Item>(id).ConfigureAwait(false);
        }

        public IList<Item> List(ItemRequest request = null)
        {
            return AsyncContext.Run(async () => await this.ListAsync(request));
        }

        public async Task<IList<Item>> ListAsync(ItemRequest request = null)
        {
            try
            {
                // A null request sends the bare resource URL. The JSON body is a wrapper, and only
                // its Items list is returned.
                var response = await this.ResourceUrl.AppendRequestParams(request).GetJsonAsync<ListItemsResponse>(this.GenerateAccessToken).ConfigureAwait(false);

                return response.Items;
            }
            catch (FlurlHttpException e)
            {
                // HTTP failures are replaced by the exception the base class builds from the
                // failed response.
                throw await this.ListResourcesException(e);
            }
        }
    }
}
