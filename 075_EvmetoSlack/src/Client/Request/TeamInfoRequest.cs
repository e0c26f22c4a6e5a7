/*
 * Produces the form fields for a team info call; the team field is added only when Team is neither
 * null nor empty, otherwise the object has no fields.
 */
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class TeamInfoRequest : UrlEncodedSlackRequest
    {
        public string Team { get; set; }

        public override object GetUrlEncodedContent()
        {
            dynamic bodyContent = new System.Dynamic.ExpandoObject();

            if (Team.IsNotNullOrEmpty())
            {
                bodyContent.team = Team;
            }

            return bodyContent;
        }
    }
}
