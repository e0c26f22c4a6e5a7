/*
 * Designs the parameters and outputs of a request-retrieval activity. A "Search By" discovery
 * choice switches between lookup by request ID and lookup by filters. The choice is read before
 * any parameter is added and decides which base-class helpers run.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class GetRequestDesigner : CommandDesignerBase
    {
        public GetRequestDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            TryGetDiscoveryProperty("Search By", out var searchBy);

            AddConnectionParameter();
            AddDiscoveryParameter("Search By")
                .WithOptions("Request ID", "Filters")
                .WithValue(searchBy ?? (searchBy = "Filters"));

            switch (searchBy)
            {
                case "Request ID":
                    AddMandatoryParameter("RequestId")
                       .WithDescription("Specifies the IDs of the requests to retrieve.")
                       .WithDataType(typeof(string[]));
                    AddOutputsForResourceOfType(ResourceTypes.Request);
                    break;

                case "Filters":
                    AddFiltersForResourceOfType(ResourceTypes.Request);
                    AddBatchParametersForResourceOfType(ResourceTypes.Request);
                    AddImmediateOutputsForResourceOfType(ResourceTypes.Request);
                    break;

                // Reached when a saved value matches neither option. It gets batch parameters and
                // immediate outputs but no filter parameters.
                default:
                    AddBatchParametersForResourceOfType(ResourceTypes.Request);
                    AddImmediateOutputsForResourceOfType(ResourceTypes.Request);
                    break;
            }
        }
    }
}
