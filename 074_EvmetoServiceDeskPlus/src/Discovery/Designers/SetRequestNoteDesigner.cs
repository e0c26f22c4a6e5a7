/*
 * Designs a note-update activity. A single request ID locates the request, and a string array of
 * note IDs names the notes to change. The note resource's fields become optional parameters and
 * the outputs.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class SetRequestNoteDesigner : CommandDesignerBase
    {
        public SetRequestNoteDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
               .WithDescription("Specifies the ID of the request that the note is for.")
               .WithDataType(typeof(string));
            AddMandatoryParameter("NoteId")
                .WithDescription("Specifies the ID of the note to update.")
                .WithDataType(typeof(string[]));

            // Field parameters come from the RequestNote resource type, not Request, and all of
            // them are optional.
            AddParametersForResourceOfType(ResourceTypes.RequestNote).AllOptional();

            AddOutputsForResourceOfType(ResourceTypes.RequestNote);
        }
    }
}
