/*
 * Adds a user list to ListResponseBase's shared fields; reading Users returns an empty list, never
 * null, when unset.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class ListUsersResponse : ListResponseBase
    {
        [JsonPropertyName("users")]
        private List<User> _users;
        public List<User> Users { get => _users ?? new List<User>(); set => _users = value; }
    }
}
