using System;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// An asset as the web API returns it, also listed on a ticket.
    /// </summary>
    [Serializable]
    public sealed class Asset : ResourceBase
    {
        /// <summary>
        /// System.Text.Json builds the asset through this constructor, passing in the id from the
        /// JSON.
        /// </summary>
        [JsonConstructor]
        public Asset(int id) : base(id)
        {
        }

        [JsonPropertyName("inventory_number")]
        [SmartOutput(IsOrderable = true)]
        public string InventoryNumber { get; set; }

        [JsonPropertyName("key_field")]
        [SmartOutput(IsOrderable = true)]
        public string KeyField { get; set; }

        /// <summary>
        /// Type, client and site ids are nullable, so an asset without them reads as null, not 0.
        /// </summary>
        [JsonPropertyName("assettype_id")]
        [SmartOutput]
        public int? AssetTypeId { get; set; }

        [JsonPropertyName("assettype_name")]
        [SmartOutput(IsOrderable = true)]
        public string AssetTypeName { get; set; }

        [JsonPropertyName("client_id")]
        [SmartOutput]
        public int? ClientId { get; set; }

        [JsonPropertyName("client_name")]
        [SmartOutput(IsOrderable = true)]
        public string ClientName { get; set; }

        [JsonPropertyName("site_id")]
        [SmartOutput]
        public int? SiteId { get; set; }

        [JsonPropertyName("site_name")]
        [SmartOutput(IsOrderable = true)]
        public string SiteName { get; set; }

        [JsonPropertyName("username")]
        [SmartOutput]
        public string Username { get; set; }

        /// <summary>
        /// A missing inactive flag reads as false.
        /// </summary>
        [JsonPropertyName("inactive")]
        [SmartOutput]
        public bool IsInactive { get; set; }

        /// <summary>
        /// This shows as "{InventoryNumber} ({Id})", e.g. "A-100 (42)". A null inventory number
        /// gives " (42)".
        /// </summary>
        public override string ToString() => $"{InventoryNumber} ({Id})";
    }
}
