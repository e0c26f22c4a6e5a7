/*
 * Declares the technician lookup activity, whose inputs depend on the "Search By" discovery
 * property. "Technician ID" takes an array of IDs and outputs the full resource, while "Filters"
 * takes filters and batch parameters and gives immediate outputs.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class GetTechnicianDesigner : CommandDesignerBase
    {
        public GetTechnicianDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            // When the property is absent, searchBy stays null. The assignment inside WithValue
            // then sets it to "Filters", so the switch also takes the Filters branch.
            TryGetDiscoveryProperty("Search By", out string searchBy);

            AddDiscoveryParameter("Search By")
                .IsOptional(true)
                .WithValue(searchBy ?? (searchBy = "Filters"))
                .WithOptions("Technician ID", "Filters");

            AddConnectionParameter();

            switch (searchBy)
            {
                case "Technician ID":
                    AddMandatoryParameter("TechnicianId")
                        .WithDescription("Specifies the IDs of the users to retrieve.")
                        .WithDataType(typeof(string[]));

                    AddOutputsForResourceOfType(ResourceTypes.Technician);
                    break;

                case "Filters":
                    AddFiltersForResourceOfType(ResourceTypes.Technician);
                    AddBatchParametersForResourceOfType(ResourceTypes.Technician);
                    AddImmediateOutputsForResourceOfType(ResourceTypes.Technician);
                    break;

                // Reached only when a stored value matches neither option. The batch parameters
                // and immediate outputs are kept, but no filters are added.
                default:
                    AddBatchParametersForResourceOfType(ResourceTypes.Technician);
                    AddImmediateOutputsForResourceOfType(ResourceTypes.Technician);
                    break;
            }
        }
    }
}
