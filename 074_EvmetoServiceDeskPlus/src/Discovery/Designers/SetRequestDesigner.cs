/*
 * Designs a request-update activity. It takes mandatory request IDs as a string array, and the
 * request resource's fields become optional parameters and the outputs.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class SetRequestDesigner : CommandDesignerBase
    {
        public SetRequestDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();
            AddMandatoryParameter("RequestId")
               .WithDescription("Specifies the ID of the request to update.")
               .WithDataType(typeof(string[]));
            // AllOptional applies to the field parameters, so none of them is required alongside
            // RequestId.
            AddParametersForResourceOfType(ResourceTypes.Request).AllOptional();
            AddOutputsForResourceOfType(ResourceTypes.Request);
        }
    }
}
