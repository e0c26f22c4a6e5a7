/*
 * Finalizes the remove-task activity with the TaskId set, passing the connection, the parent
 * request id and the task id through unchanged.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    /// <summary>
    /// The parent RequestId is passed along with TaskId under this set.
    /// </summary>
    internal sealed class RemoveRequestTaskFinalizer : CommandFinalizerBase
    {
        public RemoveRequestTaskFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            UseParameterSet("TaskId");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
            PassThruParameter("TaskId");
        }
    }
}
