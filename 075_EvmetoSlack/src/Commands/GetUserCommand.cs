/*
 * Writes Slack users, either by looking up each given user ID with locale included or by paging
 * through a team's user list. Paging writes each page as it arrives and stops when the service
 * reports no more pages or the running total reaches Limit. Each page asks for at most 100 and
 * never more than is still missing.
 */
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Helpers;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Get, "SlackUser", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(Models.User))]
    public sealed class GetUserCommand : SlackCommand
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ParameterSetName = "UserId")]
        [ValidateNotNullOrEmpty]
        public string[]? UserId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public int Limit { get; set; } = 100;

        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string TeamId { get; set; } = string.Empty;

        private void GetUsers(Client.ISlackClient client)
        {
            // With the default Limit of 100, one page of up to 100 is asked for. A Limit of 0
            // sends 0 and still writes the first page, after which the loop does not run.
            void RequestBuilder(IUsersListRequestBuilder request) => request.Limit(System.Math.Min(100, Limit)).Team(TeamId).IncludeLocale(true);
            var response = client.Users.List(RequestBuilder).ValidOrThrow();

            var total = response.Members.Count;
            WriteSlackObjects(response.Members);

            while (response.HasMore && total < Limit)
            {
                // Worked example: Limit 230 with full pages requests 100, then min(100, 130) =
                // 100, then min(100, 30) = 30, and total 230 ends the loop.
                var nextLimit = System.Math.Min(100, Limit - total);
                var cursor = response.ResponseMetadata.NextCursor;

                // Later pages repeat team and locale alongside limit and cursor.
                void LoopRequestBuilder(IUsersListRequestBuilder request) => request.Limit(nextLimit).Team(TeamId).IncludeLocale(true).Cursor(cursor);
                response = client.Users.List(LoopRequestBuilder).ValidOrThrow();

                total += response.Members.Count;
                WriteSlackObjects(response.Members);
            }
        }

        private void GetUsersById(Client.ISlackClient client)
        {
            foreach (var id in UserId!)
            {
                // Each ID gets its own Info call, so output follows input order and stops at the
                // first call that throws.
                void RequestBuilder(IUsersInfoRequestBuilder request) => request.User(id).IncludeLocale(true);
                var response = client.Users.Info(RequestBuilder).ValidOrThrow();

                WriteSlackObject(response.User);
            }
        }


        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            if (ParameterSetName.Equals("UserId"))
            {
                GetUsersById(client);
            }
            else
            {
                GetUsers(client);
            }
        }
    }
}
