namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Internal.Models;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    /// <summary>
    /// Client for ticket types; one type is read with its fields, which the responses map into
    /// TicketType.
    /// </summary>
    internal sealed class TicketTypeClient : ResourceClientBase, ITicketTypeClient
    {
        public TicketTypeClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.TicketType, authenticator)
        {
        }

        public TicketType Get(int id)
        {
            return AsyncContext.Run(async () => await this.GetAsync(id));
        }

        public async Task<TicketType> GetAsync(int id)
        {
            try
            {
                // includedetails=true asks for the type's fields with it. List goes through
                // ListResourcesAsync, which is not given this parameter here.
                var response = await this.AppendPathSegment(id)
                    .AppendQueryParam("includedetails", true)
                    .GetJsonAsync<TicketTypeResponse>(this.GenerateAccessToken)
                    .ConfigureAwait(false);

                // The response is mapped into TicketType instead of being returned as read.
                return response.Map();
            }
            catch (FlurlHttpException e)
            {
                throw this.GetResourceException(id, e);
            }
        }

        public IList<TicketType> List()
        {
            return AsyncContext.Run(this.ListAsync);
        }

        public async Task<IList<TicketType>> ListAsync()
        {
            var response = await this.ListResourcesAsync<TicketTypeResponse>();

            // Each listed type is mapped the same way as a single one.
            return response.Select(x => x.Map()).ToList();
        }
    }
}
