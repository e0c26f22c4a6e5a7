/*
 * Maps the request worklog update activity onto the Default parameter set. The connection, request
 * ID and worklog ID pass through, and Values becomes a hash table expression.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class SetRequestWorklogFinalizer : CommandFinalizerBase
    {
        public SetRequestWorklogFinalizer(ServiceDeskInfo serviceDeskInfo, IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            // Selected first so that the mappings below target it.
            UseParameterSet("Default");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
            PassThruParameter("WorklogId");

            SetValuesParameter("Values");
        }
    }
}
