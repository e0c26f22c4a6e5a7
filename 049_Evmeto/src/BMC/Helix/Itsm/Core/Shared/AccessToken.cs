/*
 * Login token text paired with the moment after which it counts as expired.
 */
using System;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public sealed class AccessToken
    {
        public AccessToken(string value, DateTimeOffset expiry)
        {
            Value = value;
            Expiry = expiry;
        }

        public string Value { get; }

        public DateTimeOffset Expiry { get; }
    }
}
