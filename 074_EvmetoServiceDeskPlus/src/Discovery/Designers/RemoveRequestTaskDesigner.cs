/*
 * Designs a task-deletion activity with a string output. A single request ID, as a string, selects
 * the parent request. One or more task IDs, as a string array, name the tasks to remove.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class RemoveRequestTaskDesigner : CommandDesignerBase
    {
        public RemoveRequestTaskDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
               .WithDescription("Specifies the ID of the request that the note is for.")
               .WithDataType(typeof(string));
            // TaskId is an array while RequestId is a single string. One call therefore names one
            // request and any number of its tasks.
            AddMandatoryParameter("TaskId")
                .WithDescription("Specifies the ID of the task to remove.")
                .WithDataType(typeof(string[]));

            AddOutputType(typeof(string));
        }
    }
}
