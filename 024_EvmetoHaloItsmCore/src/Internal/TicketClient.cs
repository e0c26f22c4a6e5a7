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
    /// Client for tickets. A request without an id creates a ticket, one with an id updates it;
    /// the API takes either as a one-element array and answers with the ticket.
    /// </summary>
    internal sealed class TicketClient : ResourceClientBase, ITicketClient
    {
        public TicketClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Ticket, authenticator)
        {
        }

        public Ticket CreateOrUpdate(CreateOrUpdateTicketRequest request)
        {
            return AsyncContext.Run(async () => await this.CreateOrUpdateAsync(request));
        }

        /// <summary>
        /// Create and update share one POST. Only request.Id decides which one the server performs.
        /// </summary>
        public async Task<Ticket> CreateOrUpdateAsync(CreateOrUpdateTicketRequest request)
        {
            try
            {
                var token = await this.GenerateAccessToken();

                // The request goes out as a one-element array and the reply is read as a single
                // ticket.
                return await this.ResourceUrl
                    .WithOAuthBearerToken(token)
                    .PostJsonAsync(new[] { request })
                    .ReceiveJson<Ticket>()
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException e)
            {
                // The error follows request.Id, so the message says update when an id was set and
                // create otherwise.
                throw request.Id.HasValue
                    ? await ExceptionFactory.UpdateTicketException(e)
                    : await ExceptionFactory.CreateTicketException(e);
            }
        }

        public void Delete(int id, string reason)
        {
            // The reason is passed with the delete request.
            AsyncContext.Run(async () => await this.DeleteResourceAsync(id, reason));
        }

        public Ticket Get(int id)
        {
            return AsyncContext.Run(async () => await this.GetResourceAsync<Ticket>(id).ConfigureAwait(false));
        }

        public IList<Ticket> List(ListTicketsRequest requestAction)
        {
            return AsyncContext.Run(async () => await this.ListAsync(requestAction));
        }

        /// <summary>
        /// Unlike the other list methods, the request here is required. The tickets array is read
        /// from its wrapper.
        /// </summary>
        public async Task<IList<Ticket>> ListAsync(ListTicketsRequest request)
        {
            try
            {
                var response = await this.ResourceUrl.AppendRequestParams(request).GetJsonAsync<ListTicketsResponse>(this.GenerateAccessToken).ConfigureAwait(false);

                return response.Tickets;
            }
            catch (FlurlHttpException e)
            {
                throw await this.ListResourcesException(e);
            }
        }
    }
}
