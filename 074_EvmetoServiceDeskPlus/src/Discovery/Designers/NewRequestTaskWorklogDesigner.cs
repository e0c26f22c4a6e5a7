/*
 * Declares the activity that creates a worklog on a task within a request. Its inputs are a
 * connection, mandatory request and task IDs, and parameters from the RequestTaskWorklog fields,
 * and it outputs that resource.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class NewRequestTaskWorklogDesigner : CommandDesignerBase
    {
        public NewRequestTaskWorklogDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that the worklog is for.")
                .WithDataType(typeof(string));

            // The worklog belongs to a task nested in the request, so both IDs are needed and both
            // are single strings.
            AddMandatoryParameter("TaskId")
                .WithDescription("Specifies the ID of the task that the worklog is for.")
                .WithDataType(typeof(string));

            AddParametersForResourceOfType(ResourceTypes.RequestTaskWorklog);
            AddOutputsForResourceOfType(ResourceTypes.RequestTaskWorklog);
        }
    }
}
