/*
 * Designs a worklog-deletion activity nested two levels deep, with a string output. A single
 * request ID and a single task ID locate the task. A string array of worklog IDs names the
 * worklogs to remove.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class RemoveRequestTaskWorklogDesigner : CommandDesignerBase
    {
        public RemoveRequestTaskWorklogDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
               .WithDescription("Specifies the ID of the request that the worklog is for.")
               .WithDataType(typeof(string));
            AddMandatoryParameter("TaskId")
               .WithDescription("Specifies the ID of the task that the worklog is for.")
               .WithDataType(typeof(string));
            // Only WorklogId is an array, so one call removes several worklogs from a single task
            // of a single request.
            AddMandatoryParameter("WorklogId")
                .WithDescription("Specifies the ID of the worklog to remove.")
                .WithDataType(typeof(string[]));

            AddOutputType(typeof(string));
        }
    }
}
