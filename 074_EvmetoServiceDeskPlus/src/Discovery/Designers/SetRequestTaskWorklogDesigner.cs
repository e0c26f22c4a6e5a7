/*
 * Designs an update of worklogs under a request's task. Single request and task IDs locate the
 * task, and a string array of worklog IDs names the worklogs. The task-worklog resource supplies
 * optional field parameters and the outputs.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class SetRequestTaskWorklogDesigner : CommandDesignerBase
    {
        public SetRequestTaskWorklogDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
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
            // Only the innermost ID is an array, so one call updates several worklogs within one
            // task of one request.
            AddMandatoryParameter("WorklogId")
                .WithDescription("Specifies the ID of the worklog to update.")
                .WithDataType(typeof(string[]));

            // Uses RequestTaskWorklog, which is a different resource type from the RequestWorklog
            // used for request-level worklogs.
            AddParametersForResourceOfType(ResourceTypes.RequestTaskWorklog).AllOptional();

            AddOutputsForResourceOfType(ResourceTypes.RequestTaskWorklog);
        }
    }
}
