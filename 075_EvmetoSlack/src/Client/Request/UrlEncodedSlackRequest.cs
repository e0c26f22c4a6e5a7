/*
 * Base type whose subclasses each return their request fields as one object.
 */
namespace Evmeto.Slack.Client.Request
{
    public abstract class UrlEncodedSlackRequest
    {
        public abstract object GetUrlEncodedContent();
    }
}
