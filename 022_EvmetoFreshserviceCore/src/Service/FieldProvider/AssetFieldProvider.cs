/*
 * Provides a fixed catalogue of six asset field descriptors, with names, labels, value types and
 * descriptions. Callers use it to find which asset attributes exist and how they are typed.
 */
using System.Collections.Generic;
using Evmeto.Freshservice.Core.Data;

namespace Evmeto.Freshservice.Core.Service.FieldProvider
{
    class AssetFieldProvider
    {
        /// <summary>
        /// Built once per process. Every entry has CanGet true and CanUpdate and CanCreate false,
        /// so these fields can be read but never written.
        /// </summary>
        private static readonly IList<FieldInfo> StaticFields = new List<FieldInfo>
        {
            new FieldInfo { Name = "asset_tag", Label = "Tag", Type = typeof(string), CanGet = true, CanUpdate=false, CanCreate=false, Description = "Asset tag." },
            new FieldInfo { Name = "asset_type_id", Label = "AssetType", Type = typeof(long), CanGet = true, CanUpdate=false, CanCreate=false, Description = "Asset type." },
            new FieldInfo { Name = "description", Label = "Description", Type = typeof(string), CanGet = true, CanUpdate=false, CanCreate=false, Description = "Description of the asset." },
            new FieldInfo { Name = "display_id", Label = "DisplayId", Type = typeof(long), CanGet = true, CanUpdate=false, CanCreate=false, Description = "Asset Display ID." },
            new FieldInfo { Name = "id", Label = "ID", Type = typeof(long), CanGet = true, CanUpdate=false, CanCreate = false, Description = "Asset unique ID." },
            new FieldInfo { Name = "name", Label = "Name", Type = typeof(string), CanGet = true, CanUpdate=false, CanCreate=false, Description = "Name of the asset." }
        };

        internal static IList<FieldInfo> GetAssetFields()
        {
            // Returns the same list instance to every caller, not a copy, so a change a caller
            // makes is seen by all later callers.
            return StaticFields;
        }
    }
}
