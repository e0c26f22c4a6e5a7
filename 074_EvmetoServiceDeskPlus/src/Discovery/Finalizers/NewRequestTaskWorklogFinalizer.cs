/*
 * Finalizes the new-task-worklog activity with the TaskId set, passing request id and task id
 * together, and the worklog values as a PowerShell hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class NewRequestTaskWorklogFinalizer : CommandFinalizerBase
    {
        public NewRequestTaskWorklogFinalizer(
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
            // Values is the only parameter built as a hashtable; the other three are passed
            // through.
            SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
