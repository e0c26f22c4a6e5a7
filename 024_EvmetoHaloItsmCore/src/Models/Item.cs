using System;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// An asset as the web API returns it. The IDs are nullable, so a missing or null id stays null
    /// instead of 0. Only the name outputs are flagged IsOrderable; the IDs and dates are not.
    /// System.Text.Json reads DateTimeOffset only from ISO 8601 text, and any other format throws
    /// JsonException.
    /// </summary>
    [Serializable]
    public sealed class Item: NamedResource
    {
        /// <summary>
        /// System.Text.Json creates the item through this constructor from id and name, then fills
        /// the remaining properties through their setters.
        /// </summary>
        [JsonConstructor]
        public Item(int id, string name): base(id, name)
        {
            
        }

        /// <summary>
        /// ID of the Asset Group to which the asset belongs
        /// </summary>
        [JsonPropertyName("assetgroup_id")]
        [SmartOutput]
        public int? AssetGroupId { get; set; }
        
        /// <summary>
        /// Name of the Asset Group to which the asset belongs.
        /// </summary>
        [JsonPropertyName("assetgroup_name")]
        [SmartOutput(IsOrderable=true)]
        public string AssetGroupName { get; set; }

        /// <summary>
        /// ID of the Asset Type to which the asset belongs
        /// </summary>
        [JsonPropertyName("assettype_id")]
        [SmartOutput]
        public int? AssetTypeId { get; set; }
        
        /// <summary>
        /// Name of the Asset Type to which the asset belongs.
        /// </summary>
        [JsonPropertyName("assettype_name")]
        [SmartOutput(IsOrderable=true)]
        public string AssetTypeName { get; set; }

        /// <summary>
        /// Date the asset record was created.
        /// </summary>
        [JsonPropertyName("datecreated")]
        [SmartOutput]
        public DateTimeOffset? DateCreated { get; set; }
        
        /// <summary>
        /// Date the asset record was last changed.
        /// </summary>
        [JsonPropertyName("lastmodified")]
        [SmartOutput]
        public DateTimeOffset? LastModified { get; set; }
        
        /// <summary>
        /// ID of the ItemBase Manufacturer to which the asset belongs
        /// </summary>
        [JsonPropertyName("manufacturer_id")]
        [SmartOutput]
        public int? ManufacturerId { get; set; }
        
        /// <summary>
        /// Name of the ItemBase Manufacturer to which the asset belongs.
        /// </summary>
        [JsonPropertyName("manufacturer_name")]
        [SmartOutput(IsOrderable=true)]
        public string ManufacturerName { get; set; }
        
        /// <summary>
        /// ID of the ItemBase Supplier to which the asset belongs
        /// </summary>
        [JsonPropertyName("supplier_id")]
        [SmartOutput]
        public int? SupplierId { get; set; }
        
        /// <summary>
        /// Name of the ItemBase Supplier to which the asset belongs.
        /// </summary>
        [JsonPropertyName("supplier_name")]
        [SmartOutput(IsOrderable=true)]
        public string SupplierName { get; set; }
    }
}
