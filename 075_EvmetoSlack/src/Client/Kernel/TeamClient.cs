/*
 * Calls Slack's team.info method for one token. It posts the optional team id as form fields and
 * reads the reply as a TeamInfoResponse. The synchronous Info waits on InfoAsync.
 */
using System.Threading.Tasks;
using EnsureThat;
using Flurl.Http;
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client.Kernel
{
    internal sealed class TeamClient : SlackClientBase, ITeamClient
    {
        public TeamClient(string token)
            : base(token)
        {
        }

#pragma warning disable MA0047 // Declaration accessibility
        /// <summary>
        /// A null or empty team is left out of the form fields, which asks for the token's own team.
        /// </summary>
        public async Task<TeamInfoResponse> InfoAsync(string team = null)
#pragma warning restore MA0047 // Declaration accessibility
        {
            // The team value is copied as it is, null included. GetUrlEncodedContent decides which
            // form fields are sent.
            var request = new TeamInfoRequest
            {
                Team = team,
            };

            return await WithMethod("team.info")
                .PostUrlEncodedAsync(request.GetUrlEncodedContent())
                .ReceiveJson<TeamInfoResponse>()
                .ConfigureAwait(false);
        }

        public TeamInfoResponse Info(string team = null)
        {
            // Runs InfoAsync on the thread pool and blocks until it finishes. GetResult rethrows
            // the original exception rather than an AggregateException.
            return System.Threading.Tasks.Task.Run(async () => await InfoAsync(team)).GetAwaiter().GetResult();
        }
    }
}
