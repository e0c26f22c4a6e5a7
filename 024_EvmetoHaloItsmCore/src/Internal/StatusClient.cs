namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    /// <summary>
    /// Client for ticket statuses, read as a bare JSON array.
    /// </summary>
    internal sealed class StatusClient : ResourceClientBase, ITicketStatusClient
    {
        public StatusClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Status, authenticator)
        {
        }

        public IList<TicketStatus> List()
        {
            // The method group is passed straight to AsyncContext.Run, since it takes no
            // arguments.
            return AsyncContext.Run(this.ListAsync);
        }

        public async Task<IList<TicketStatus>> ListAsync()
        {
            // Error handling is left to ListResourcesAsync; statuses need no filters or wrapper.
            return await this.ListResourcesAsync<TicketStatus>();
        }
    }
}
