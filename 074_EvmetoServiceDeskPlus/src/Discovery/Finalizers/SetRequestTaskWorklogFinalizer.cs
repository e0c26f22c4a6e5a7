/*
 * Maps the task worklog update activity onto the Default parameter set. The connection, request,
 * task and worklog IDs pass through, and Values is rendered as a hash table expression.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class SetRequestTaskWorklogFinalizer : CommandFinalizerBase
    {
        public SetRequestTaskWorklogFinalizer(ServiceDeskInfo serviceDeskInfo, IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            // Selected first so that every mapping below targets it.
            UseParameterSet("Default");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
            PassThruParameter("TaskId");
            PassThruParameter("WorklogId");

            SetValuesParameter("Values");
        }
    }
}
