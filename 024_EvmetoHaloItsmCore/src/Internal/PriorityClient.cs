namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    /// <summary>
    /// Client for priorities, optionally only those of one service level.
    /// </summary>
    internal sealed class PriorityClient : ResourceClientBase, IPriorityClient
    {
        public PriorityClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Priority, authenticator)
        {
        }

        public IList<Priority> List(int? slaId = null)
        {
            // The sync wrapper runs on AsyncContext so blocking callers don't deadlock.
            return AsyncContext.Run(async () => await this.ListAsync(slaId));
        }

        public async Task<IList<Priority>> ListAsync(int? slaId = null)
        {
            try
            {
                // A null slaId drops the slaid parameter, so priorities of all service levels come
                // back. The reply is a bare array.
                return await this.ResourceUrl
                    .AppendQueryParam("slaid", slaId, NullValueHandling.Remove)
                    .GetJsonAsync<List<Priority>>(this.GenerateAccessToken)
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
