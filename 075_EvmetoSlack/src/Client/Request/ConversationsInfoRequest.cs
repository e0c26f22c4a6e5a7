/*
 * Carries the parameters for a channel info lookup and exposes them as a dynamic object whose
 * snake_case member names are the wire keys; all three are always sent, booleans included even
 * when false.
 */
using System.Dynamic;

namespace Evmeto.Slack.Client.Request
{
    public sealed class ConversationsInfoRequest : UrlEncodedSlackRequest
    {
        public ConversationsInfoRequest()
        {
        }

        public string Channel { get; set; }

        public bool IncludeLocale { get; set; }

        public bool IncludeNumMembers { get; set; }

        public override object GetUrlEncodedContent()
        {
#pragma warning disable IDE1006 // Naming Styles
            dynamic content = new ExpandoObject();
            content.channel = Channel;
            content.include_locale = IncludeLocale;
            content.include_num_members = IncludeNumMembers;
#pragma warning restore IDE1006 // Naming Styles

            return content;
        }
    }
}
