/*
 * Cache key for access tokens: two keys match when server authority and username are equal, so one
 * login serves every Authenticator for the same user and host.
 */
using System;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public sealed class AccessTokenKey : IEquatable<AccessTokenKey>
    {
        public AccessTokenKey(Uri url, string username)
        {
            // Keeps scheme, host and port and drops path and query, so two server URLs differing
            // only in path share one key.
            Host = url.GetLeftPart(UriPartial.Authority);
            Username = username;
        }

        public string Host { get; }

        public string Username { get; }

        public bool Equals(AccessTokenKey other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Host == other.Host && Username == other.Username;
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj) || obj is AccessTokenKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Host.GetHashCode() * 397 ^ Username.GetHashCode();
        }
    }
}
