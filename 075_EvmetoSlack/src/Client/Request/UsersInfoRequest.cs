/*
 * Exposes the user id and locale flag as user and include_locale fields of an ExpandoObject; both
 * are always present, user even when null.
 */
namespace Evmeto.Slack.Client.Request
{
    internal sealed class UsersInfoRequest : UrlEncodedSlackRequest
    {
        public string User { get; set; }

        public bool IncludeLocale { get; set; }

        public override object GetUrlEncodedContent()
        {
            dynamic bodyContent = new System.Dynamic.ExpandoObject();

            bodyContent.user = User;
            bodyContent.include_locale = IncludeLocale;

            return bodyContent;
        }
    }
}
