/*
 * Configures one UsersListRequest through chained calls that each return the same builder, then
 * exposes it by implicit conversion.
 */
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class UsersListRequestBuilder : IUsersListRequestBuilder
    {
        private readonly UsersListRequest _request = new UsersListRequest();

        public IUsersListRequestBuilder Limit(int value)
        {
            _request.Limit = value;
            return this;
        }

        public IUsersListRequestBuilder Cursor(string value)
        {
            // Null becomes an empty string, which UsersListRequest treats as no cursor and leaves
            // out of its fields.
            _request.Cursor = value ?? string.Empty;
            return this;
        }

        public IUsersListRequestBuilder Team(string value)
        {
            // Null is also stored as empty here, but team_id is written regardless, so the empty
            // value is still included.
            _request.TeamId = value ?? string.Empty;
            return this;
        }

        public IUsersListRequestBuilder IncludeLocale(bool value = true)
        {
            _request.IncludeLocale = value;
            return this;
        }

        public static implicit operator UsersListRequest(UsersListRequestBuilder builder)
        {
            return Ensure.Any.IsNotNull(builder, nameof(builder))._request;
        }
    }
}
