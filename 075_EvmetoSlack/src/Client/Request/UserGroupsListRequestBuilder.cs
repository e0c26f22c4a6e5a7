/*
 * Wraps one UserGroupsListRequest and sets its fields through chained calls, each returning the
 * same builder; the flag methods default their argument to true, so IncludeUsers() with no
 * argument turns that flag on.
 */
using Ensure = EnsureThat.Ensure;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class UserGroupsListRequestBuilder : IUserGroupsListRequestBuilder
    {
        private readonly UserGroupsListRequest _request = new UserGroupsListRequest();

        public IUserGroupsListRequestBuilder Team(string value)
        {
            // Throws on a null or empty team id, while the boolean setters accept any value.
            _request.TeamId = Ensure.String.IsNotNullOrEmpty(value, nameof(value));
            return this;
        }

        public IUserGroupsListRequestBuilder IncludeDisabled(bool value = true)
        {
            _request.IncludeDisabled = value;
            return this;
        }

        public IUserGroupsListRequestBuilder IncludeUsers(bool value = true)
        {
            _request.IncludeUsers = value;
            return this;
        }

        public IUserGroupsListRequestBuilder IncludeCount(bool value = true)
        {
            _request.IncludeCount = value;
            return this;
        }

        public static implicit operator UserGroupsListRequest(UserGroupsListRequestBuilder builder)
        {
            // Hands back the wrapped instance itself, not a copy.
            return Ensure.Any.IsNotNull(builder, nameof(builder))._request;
        }
    }
}
