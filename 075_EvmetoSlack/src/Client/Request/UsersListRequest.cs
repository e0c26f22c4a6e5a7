/*
 * Turns user list paging options into ExpandoObject fields: team_id, include_locale and limit are
 * always set, cursor only when non-empty.
 */
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class UsersListRequest : UrlEncodedSlackRequest
    {
        public string TeamId { get; set; }

        public bool IncludeLocale { get; set; }

        public string Cursor { get; set; }

        /// <summary>
        /// Stays 0 unless set, and 0 is then written to the limit field.
        /// </summary>
        public int Limit { get; set; }

        public override object GetUrlEncodedContent()
        {
            dynamic bodyContent = new System.Dynamic.ExpandoObject();

            bodyContent.team_id = TeamId;
            bodyContent.include_locale = IncludeLocale;
            bodyContent.limit = Limit;

            if (Cursor.IsNotNullOrEmpty())
            {
                bodyContent.cursor = Cursor;
            }

            return bodyContent;
        }
    }
}
