/*
 * Finalizes the set-request activity with the RequestId set, the connection, the request id and
 * the changed values as a PowerShell hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class SetRequestFinalizer : CommandFinalizerBase
    {
        public SetRequestFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            UseParameterSet("RequestId");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
            // Values is rendered through PowerShellFormatProvider; the other two parameters are
            // passed through by name.
            SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
