namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    /// <summary>
    /// Client for agents; the list endpoint returns a bare JSON array.
    /// </summary>
    internal sealed class AgentClient : ResourceClientBase, IAgentClient
    {
        public AgentClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Agent, authenticator)
        {
        }

        public Agent Get(int id)
        {
            // AsyncContext.Run lets synchronous callers block on the async call without
            // deadlocking on their own context.
            return AsyncContext.Run(async () => await this.GetResourceAsync<Agent>(id).ConfigureAwait(false));
        }

        public IList<Agent> List(ListAgentsRequest request = null)
        {
            return AsyncContext.Run(async () => await this.ListAsync(request));
        }

        public async Task<IList<Agent>> ListAsync(ListAgentsRequest request = null)
        {
            try
            {
                // The agents endpoint answers with a bare array, so it is read straight into a
                // list with no wrapper type.
                return await this.ResourceUrl.AppendRequestParams(request).GetJsonAsync<List<Agent>>(this.GenerateAccessToken).ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                // ListResourcesException is awaited because it reads the error response before
                // building the exception.
                throw await this.ListResourcesException(e);
            }
        }
    }
}
