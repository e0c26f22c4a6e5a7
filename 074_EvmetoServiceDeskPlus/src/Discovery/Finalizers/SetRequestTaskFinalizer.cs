/*
 * Maps the task update activity onto the TaskId parameter set. The request ID, task ID and
 * connection pass through, and Values becomes a hash table expression.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class SetRequestTaskFinalizer : CommandFinalizerBase
    {
        public SetRequestTaskFinalizer(ServiceDeskInfo serviceDeskInfo, IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            UseParameterSet("TaskId");
            PassThruParameter("RequestId");
            PassThruParameter("TaskId");
            PassThruParameter("Connection");

            // The same mapping SetValuesParameter("Values") performs, written out directly.
            SetParameter("Values")
                .ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
