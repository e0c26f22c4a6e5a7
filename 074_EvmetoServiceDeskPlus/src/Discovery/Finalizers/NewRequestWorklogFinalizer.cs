/*
 * Finalizes the new-request-worklog activity with the RequestId set, the connection, the request
 * id and the worklog values as a PowerShell hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class NewRequestWorklogFinalizer : CommandFinalizerBase
    {
        public NewRequestWorklogFinalizer(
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
            // Values is rendered through PowerShellFormatProvider instead of being passed through
            // by name.
            SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
