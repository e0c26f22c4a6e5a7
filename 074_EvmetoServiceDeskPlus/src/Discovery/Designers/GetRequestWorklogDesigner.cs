/*
 * Declares the activity that lists the worklogs of one request. Its inputs are a connection and a
 * mandatory request ID, followed by filters, batch parameters and immediate outputs built from the
 * RequestWorklog metadata.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class GetRequestWorklogDesigner : CommandDesignerBase
    {
        public GetRequestWorklogDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that contains the worklog.")
                .WithDataType(typeof(string));

            AddFiltersForResourceOfType(ResourceTypes.RequestWorklog);
            AddBatchParametersForResourceOfType(ResourceTypes.RequestWorklog);
            AddImmediateOutputsForResourceOfType(ResourceTypes.RequestWorklog);
        }
    }
}
