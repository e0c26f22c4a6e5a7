/*
 * Declares the user lookup activity, whose inputs depend on the "Search By" discovery property.
 * "User ID" takes an array of IDs and outputs the full resource, while "Filters" takes filters and
 * batch parameters and gives immediate outputs.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class GetUserDesigner : CommandDesignerBase
    {
        public GetUserDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            // A missing property leaves searchBy null, and the assignment inside WithValue turns
            // it into "Filters". The saved value and the branch chosen below therefore agree.
            TryGetDiscoveryProperty("Search By", out string searchBy);

            AddDiscoveryParameter("Search By")
                .IsOptional(true)
                .WithValue(searchBy ?? (searchBy = "Filters"))
                .WithOptions("User ID", "Filters");

            AddConnectionParameter();

            switch (searchBy)
            {
                case "User ID":
                    AddMandatoryParameter("UserId")
                        .WithDescription("Specifies the IDs of the users to retrieve.")
                        .WithDataType(typeof(string[]));

                    AddOutputsForResourceOfType(ResourceTypes.User);
                    break;

                case "Filters":
                    AddFiltersForResourceOfType(ResourceTypes.User);
                    AddBatchParametersForResourceOfType(ResourceTypes.User);
                    AddImmediateOutputsForResourceOfType(ResourceTypes.User);
                    break;

                // Only a stored value outside both options lands here. Batch parameters and
                // outputs are added, but filters are not.
                default:
                    AddBatchParametersForResourceOfType(ResourceTypes.User);
                    AddImmediateOutputsForResourceOfType(ResourceTypes.User);
                    break;
            }
        }
    }
}
