/*
 * Declares the activity that lists the tasks of one request. Its inputs are a connection and a
 * mandatory request ID, followed by filters, batch parameters and immediate outputs built from the
 * RequestTask metadata.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class GetRequestTaskDesigner : CommandDesignerBase
    {
        public GetRequestTaskDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that contains the task.")
                .WithDataType(typeof(string));

            AddFiltersForResourceOfType(ResourceTypes.RequestTask);
            // No override exists here, so the batch parameters are the base class's, unlike the
            // note designer's own set.
            AddBatchParametersForResourceOfType(ResourceTypes.RequestTask);
            AddImmediateOutputsForResourceOfType(ResourceTypes.RequestTask);
        }
    }
}
