/*
 * Finalizes the set-note activity with the NoteId set, passing request id, note id and connection
 * through, and the new values as a PowerShell hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class SetRequestNoteFinalizer : CommandFinalizerBase
    {
        public SetRequestNoteFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            // The parent RequestId is passed along with NoteId under this set.
            UseParameterSet("NoteId");
            PassThruParameter("RequestId");
            PassThruParameter("NoteId");
            PassThruParameter("Connection");
            SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
