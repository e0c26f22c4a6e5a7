/*
 * Declares the activity that lists worklogs of a single task within a request. It takes a
 * connection, then filters, batch parameters and immediate outputs built from the
 * RequestTaskWorklog metadata.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class GetRequestTaskWorklogDesigner : CommandDesignerBase
    {
        public GetRequestTaskWorklogDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that contains the worklog.")
                .WithDataType(typeof(string));

            // The worklog is reached through both its request and its task, so both IDs are
            // mandatory single strings.
            AddMandatoryParameter("TaskId")
                .WithDescription("Specifies the ID of the task that the worklog is for.")
                .WithDataType(typeof(string));

            AddFiltersForResourceOfType(ResourceTypes.RequestTaskWorklog);
            AddBatchParametersForResourceOfType(ResourceTypes.RequestTaskWorklog);
            AddImmediateOutputsForResourceOfType(ResourceTypes.RequestTaskWorklog);
        }
    }
}
