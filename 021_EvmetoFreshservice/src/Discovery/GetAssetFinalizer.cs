/*
 * Chooses the get-asset parameter set from the stored "Search By" value. "Asset Name" maps Name
 * into "ByName", "Display ID" maps DisplayId into "ById", and "All Assets" uses "Default" with
 * Connection alone. These strings must match GetAssetDesigner's options exactly.
 */
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    public class GetAssetFinalizer : FreshserviceFinalizer
    {
        public GetAssetFinalizer(IFinalizeContext context, IFreshservice service) 
            : base(context, service)
        {
        }

        public override void FinalizeActivity()
        {
            string searchBy = GetPropertyValue("Search By");

            switch (searchBy)
            {
                // Written as a literal here, while the designer uses its AssetName constant; both
                // must hold the same text.
                case "Asset Name":
                    Context.UseParameterSet("ByName")
                           .SetParameter("Connection")
                           .ToParameter("Connection")
                           .SetParameter("Name")
                           .ToParameter("Name");
                    break;
                case "Display ID":
                    Context.UseParameterSet("ById")
                           .SetParameter("Connection")
                           .ToParameter("Connection")
                           .SetParameter("DisplayId")
                           .ToParameter("DisplayId");
                    break;
                case "All Assets":
                    Context.UseParameterSet("Default")
                           .SetParameter("Connection")
                           .ToParameter("Connection");
                    break;
                // Any other value throws, so a new search option needs a case here as well as in
                // the designer.
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }
    }
}
