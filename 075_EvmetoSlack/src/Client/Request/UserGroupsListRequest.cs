/*
 * Maps the user group list options onto snake_case fields of an ExpandoObject.
 */
namespace Evmeto.Slack.Client.Request
{
    internal sealed class UserGroupsListRequest : UrlEncodedSlackRequest
    {
        public bool IncludeCount { get; set; }

        public bool IncludeDisabled { get; set; }

        public bool IncludeUsers { get; set; }

        public string TeamId { get; set; }

        /// <summary>
        /// All four fields are always set, so unset flags appear as false and an unset TeamId as
        /// null.
        /// </summary>
        public override object GetUrlEncodedContent()
        {
            dynamic bodyContent = new System.Dynamic.ExpandoObject();

            bodyContent.include_count = IncludeCount;
            bodyContent.include_disabled = IncludeDisabled;
            bodyContent.include_users = IncludeUsers;
            bodyContent.team_id = TeamId;

            return bodyContent;
        }
    }
}
