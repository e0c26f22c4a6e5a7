/*
 * Adds a supplier list, visible only inside this assembly, to ListResponseBase's fields; reading
 * Suppliers returns an empty list when unset.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core.Internal.Models
{
    internal sealed class ListSuppliersResponse : ListResponseBase
    {
        [JsonPropertyName("suppliers")]
        private List<Supplier> _suppliers;
        public List<Supplier> Suppliers { get => _suppliers ?? new List<Supplier>(); set => _suppliers = value; }
    }
}
