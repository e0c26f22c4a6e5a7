/*
 * Declares the activity that removes notes from a request. Its inputs are a connection, one
 * request ID and one or more note IDs, and its output type is string.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class RemoveRequestNoteDesigner : CommandDesignerBase
    {
        public RemoveRequestNoteDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that the note is for.")
                .WithDataType(typeof(string));

            // NoteId takes an array, so several notes of the same request can be removed in one
            // call while RequestId stays single.
            AddMandatoryParameter("NoteId")
                .WithDescription("Specifies the ID of the note to remove.")
                .WithDataType(typeof(string[]));

            // A plain string output instead of resource fields.
            AddOutputType(typeof(string));
        }
    }
}
