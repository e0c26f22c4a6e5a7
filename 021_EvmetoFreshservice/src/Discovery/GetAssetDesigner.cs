/*
 * Designs the get-asset activity. A "Search By" discovery, which defaults to "Asset Name", decides
 * whether a name, a display ID or nothing is asked for after the mandatory Connection. Each asset
 * field with CanGet set becomes a dynamic output. GetAssetFinalizer depends on the same option
 * strings to pick its parameter set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.Freshservice.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetAssetDesigner : FreshserviceDesigner
    {
        private static readonly List<string> SearchByOptions = Domain.Names.Discovery.SearchByOptionsAsset.List;

        /// <summary>
        /// Serves as both the default selection and a case label, so its text must match the
        /// finalizer's literal.
        /// </summary>
        private const string AssetName = "Asset Name";

        public GetAssetDesigner(IDesignContext context, IFreshservice service) 
            : base(context, service)
        {
        }

        public override void DesignActivity()
        {
            // Runs first, because DesignParams switches on the selection it returns.
            string searchBy = DesignSearchBy();
            DesignParams(searchBy);
            DesignDynamicOutputs(GetAssetFields);
        }

        private void DesignParams(string searchBy)
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            switch (searchBy)
            {
                case AssetName:
                    Context.AddParameter("Name").WithDataType(typeof(string)).IsMandatory(true);
                    break;
                case "Display ID":
                    // DisplayId is declared as long, while the Name lookup is a string.
                    Context.AddParameter("DisplayId").WithDataType(typeof(long)).IsMandatory(true);
                    break;
                // Listing all assets needs no lookup value, so only Connection is added.
                case "All Assets":
                    break;
                // An unknown selection throws rather than leaving the activity without a lookup
                // parameter.
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private string DesignSearchBy()
        {
            string result = Context.GetSelectionOrDefault("Search By", AssetName);
            Context.AddDiscovery("Search By").WithOptions(SearchByOptions).WithValue(result);
            return result;
        }

        /// <summary>
        /// Queries the service again on every read and keeps only the fields with CanGet set.
        /// </summary>
        private List<FieldInfo> GetAssetFields => Service.GetAssetFields().Where(f => f.CanGet).ToList();
    }
}
