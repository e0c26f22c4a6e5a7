/*
 * Lists the user groups of one mandatory team in a single call, optionally including disabled
 * groups, and writes them all with no paging.
 */
using Evmeto.Slack.Client.Request;
using Evmeto.Slack.Helpers;
using Evmeto.Slack.Models;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Get, "SlackUserGroup", DefaultParameterSetName = DefaultParameterSetName)]
    [OutputType(typeof(UserGroup))]
    public sealed class GetUserGroupCommand : SlackCommand
    {
        /// <summary>
        /// This is a plain bool, not a switch, so callers must give it a value, as in
        /// -IncludeDisabled $true.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = DefaultParameterSetName)]
        public bool IncludeDisabled { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string TeamId { get; set; } = string.Empty;

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            // TeamId is mandatory and validated as non-empty, so its empty default never reaches
            // this request.
            void RequestBuilder(IUserGroupsListRequestBuilder request) => request.Team(TeamId).IncludeDisabled(IncludeDisabled);
            var response = client.UserGroups.List(RequestBuilder).ValidOrThrow();

            WriteSlackObjects(response.UserGroups);
        }
    }
}
