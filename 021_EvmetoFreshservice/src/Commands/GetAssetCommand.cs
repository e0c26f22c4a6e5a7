/*
 * Gets assets as PSObjects by display ID or by name, or all of them when neither is given, shaping
 * each with the asset fields marked CanGet.
 */
using Evmeto.Freshservice.Core.Data;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Freshservice.Commands
{
    /// <remarks>
    /// https://api.freshservice.com/#view_all_assets
    /// </remarks>
    [Cmdlet(VerbsCommon.Get, "FreshserviceAsset", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetAssetCommand : FreshserviceCommand
    {
        [Parameter(ParameterSetName = "ByName", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        /// <summary>
        /// The IDs go straight to Service.GetAsset, one call per ID, after binding rejects any
        /// value below 1.
        /// </summary>
        [Parameter(ParameterSetName = "ById", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        public long[] DisplayId { set; get; }

        /// <summary>
        /// With no selector the set is "Default", which no parameter declares, so the default
        /// branch lists all assets.
        /// </summary>
        protected override void ProcessFreshserviceRecord()
        {
            switch (ParameterSetName)
            {
                case "ById":
                    GetAsset(DisplayId);
                    break;

                case "ByName":
                    GetAsset(Name);
                    break;

                default:
                    GetAssets();
                    break;
            }
        }

        private void GetAsset(long[] assetId)
        {
            var fields = GetAssetFields();

            foreach (var id in assetId)
            {
                var asset = Service.GetAsset(id);
                var assetPso = ToPsObject(asset, fields);
                WriteObject(assetPso);
            }
        }

        private void GetAsset(string name)
        {
            var fields = GetAssetFields();

            var assets = Service.GetAssets(name).ToList();
            // A name with zero matches throws, while the list-all path writes nothing for an empty
            // result. ToList lets the emptiness test and the write share one enumeration.
            if (!assets.Any())
            {
                throw new RuntimeException($"Asset {name} not found.");
            }

            WriteObjects(fields, assets);
        }

        private void GetAssets()
        {
            var fields = GetAssetFields();
            var assets = Service.GetAssets();
            WriteObjects(fields, assets);
        }

        private System.Collections.Generic.List<FieldInfo> GetAssetFields()
        {
            var assetFieldInfos = Service.GetAssetFields().Where(f => f.CanGet).ToList();
            return assetFieldInfos;
        }
    }
}
