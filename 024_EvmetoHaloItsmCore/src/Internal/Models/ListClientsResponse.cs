/*
 * Adds a client list to ListResponseBase's shared fields; reading Clients returns an empty list,
 * never null, when unset.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class ListClientsResponse : ListResponseBase
    {
        [JsonPropertyName("clients")]
        private List<Client> _clients;
        public List<Client> Clients { get => _clients ?? new List<Client>(); set => _clients = value; }
    }
}
