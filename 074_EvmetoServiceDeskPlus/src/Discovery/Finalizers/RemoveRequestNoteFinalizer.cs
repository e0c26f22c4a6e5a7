/*
 * Finalizes the remove-note activity with the NoteId set, passing the connection, the parent
 * request id and the note id through unchanged.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    /// <summary>
    /// The parent RequestId is passed along with NoteId under this set.
    /// </summary>
    internal sealed class RemoveRequestNoteFinalizer : CommandFinalizerBase
    {
        public RemoveRequestNoteFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            UseParameterSet("NoteId");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
            PassThruParameter("NoteId");
        }
    }
}
