/*
 * Lists service levels for the ResourceTypes.SLA resource, leaving the request and its error
 * handling to the base class's ListResourcesAsync. List blocks the caller through AsyncContext.Run
 * until the async call returns.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    internal sealed class ServiceLevelClient : ResourceClientBase, IServiceLevelClient
    {
        public ServiceLevelClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.SLA, authenticator)
        {
        }

        public IList<ServiceLevel> List()
        {
            return AsyncContext.Run(this.ListAsync);
        }

        public async Task<IList<ServiceLevel>> ListAsync()
        {
            return await this.ListResourcesAsync<ServiceLevel>();
        }
    }
}
