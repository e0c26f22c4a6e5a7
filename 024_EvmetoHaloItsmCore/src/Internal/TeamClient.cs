/*
 * Fetches teams by id through the base class, or as a list filtered by a ListTeamsRequest.
 * Blocking methods wrap the async ones with AsyncContext.Run.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Models;
    using Nito.AsyncEx;

    public sealed class TeamClient : ResourceClientBase, ITeamClient
    {
        public TeamClient(Url resourceUrl, IAuthenticator authenticator) :
            base(resourceUrl, ResourceTypes.Team, authenticator)
        {
        }

        public Team Get(int id)
        {
            return AsyncContext.Run(async () => await this.GetAsync(id));
        }

        public async Task<Team> GetAsync(int id)
        {
            return await this.GetResourceAsync<Team>(id).ConfigureAwait(false);
        }

        public IList<Team> List(ListTeamsRequest request = null)
        {
            return AsyncContext.Run(async () => await this.ListAsync(request));
        }

        public async Task<IList<Team>> ListAsync(ListTeamsRequest request = null)
        {
            try
            {
                // Unlike the other list calls here, the body is read straight as a JSON array of
                // teams rather than a wrapper object. The deserialized list is returned as it is.
                var response = await this.ResourceUrl.AppendRequestParams(request).GetJsonAsync<List<Team>>(this.GenerateAccessToken).ConfigureAwait(false);

                return response;
            }
            catch (FlurlHttpException e)
            {
                // An HTTP failure is rethrown as the base class's list exception.
                throw await this.ListResourcesException(e);
            }
        }
    }
}
