/*
 * Finalizes the remove-task-worklog activity with the Default set and four pass-through names:
 * connection, request id, task id and worklog id.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class RemoveRequestTaskWorklogFinalizer : CommandFinalizerBase
    {
        public RemoveRequestTaskWorklogFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            // The Default set is used here even though several ids are passed.
            UseParameterSet("Default");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
            PassThruParameter("TaskId");
            PassThruParameter("WorklogId");
        }
    }
}
