/*
 * Designs a task-update activity. A single request ID, as a string, locates the request, and a
 * string array of task IDs names the tasks. The task resource's fields become optional parameters
 * and the outputs.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class SetRequestTaskDesigner : CommandDesignerBase
    {
        public SetRequestTaskDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
               .WithDescription("Specifies the ID of the request that the task is for.")
               .WithDataType(typeof(string));
            AddMandatoryParameter("TaskId")
                .WithDescription("Specifies the ID of the task to update.")
                .WithDataType(typeof(string[]));

            // The task fields are marked optional, so RequestId and TaskId are the only parameters
            // here added as mandatory.
            AddParametersForResourceOfType(ResourceTypes.RequestTask).AllOptional();

            AddOutputsForResourceOfType(ResourceTypes.RequestTask);
        }
    }
}
