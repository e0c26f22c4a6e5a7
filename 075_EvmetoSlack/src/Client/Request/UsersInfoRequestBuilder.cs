/*
 * Builds one UsersInfoRequest via chained calls; User rejects null or empty ids through
 * EnsureThat, and IncludeLocale() with no argument sets the flag to true.
 */
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class UsersInfoRequestBuilder : IUsersInfoRequestBuilder
    {
        private readonly UsersInfoRequest _request = new UsersInfoRequest();

        public IUsersInfoRequestBuilder User(string value)
        {
            _request.User = Ensure.String.IsNotNullOrEmpty(value, nameof(value));
            return this;
        }

        public IUsersInfoRequestBuilder IncludeLocale(bool value = true)
        {
            _request.IncludeLocale = value;
            return this;
        }

        public static implicit operator UsersInfoRequest(UsersInfoRequestBuilder builder)
        {
            // Returns the builder's own request instance, so later builder calls still change it.
            return Ensure.Any.IsNotNull(builder)._request;
        }
    }
}
