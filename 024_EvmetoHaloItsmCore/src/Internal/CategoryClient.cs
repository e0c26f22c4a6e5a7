namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    /// <summary>
    /// Client for categories, optionally only those of one ticket type.
    /// </summary>
    internal sealed class CategoryClient : ResourceClientBase, ICategoryClient
    {
        public CategoryClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Category, authenticator)
        {
        }

        public Category Get(int id)
        {
            // Single categories are read through the shared GetResourceAsync, with its own error
            // handling.
            return AsyncContext.Run(async () => await this.GetResourceAsync<Category>(id).ConfigureAwait(false));
        }

        public IList<Category> List(int? ticketTypeId = null)
        {
            return AsyncContext.Run(async () => await this.ListAsync(ticketTypeId));
        }

        public async Task<IList<Category>> ListAsync(int? ticketTypeId = null)
        {
            try
            {
                // With NullValueHandling.Remove, a null ticketTypeId leaves tickettype_id out, so
                // every category is listed instead of sending an empty filter.
                return await this.ResourceUrl
                    .AppendQueryParam("tickettype_id", ticketTypeId, NullValueHandling.Remove)
                    .GetJsonAsync<List<Category>>(this.GenerateAccessToken)
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                // List failures are turned into the shared list exception.
                throw await this.ListResourcesException(e);
            }
        }
    }
}
