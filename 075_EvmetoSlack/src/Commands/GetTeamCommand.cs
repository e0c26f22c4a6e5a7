/*
 * Writes team information. With no TeamId it makes a single Info call with a null ID and writes
 * that one result. Otherwise it queries each given ID in input order and writes each team as its
 * response arrives.
 */
using Evmeto.Slack.Helpers;
using Evmeto.Slack.Models;
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    [Cmdlet(VerbsCommon.Get, "SlackTeam")]
    [OutputType(typeof(Team))]
    public sealed class GetTeamCommand : SlackCommand
    {
        [Parameter(Mandatory = false, ValueFromPipeline  = true, ParameterSetName = DefaultParameterSetName)]
        [ValidateNotNullOrEmpty]
        public string[]? TeamId { get; set; }

        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            if (TeamId is null)
            {
                // The return keeps the no-ID case from also reaching the loop below.
                var defaultResponse = client.Team.Info(null).ValidOrThrow();
                WriteSlackObject(defaultResponse.Team);
                return;
            }

            foreach (var team in TeamId)
            {
                var response = client.Team.Info(team).ValidOrThrow();
                WriteSlackObject(response.Team);
            }
        }
    }
}
