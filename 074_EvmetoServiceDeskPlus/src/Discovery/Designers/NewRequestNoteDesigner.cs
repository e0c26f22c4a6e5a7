/*
 * Declares the activity that creates a note on a request. Its inputs are a connection, a mandatory
 * request ID and parameters generated from the RequestNote fields, and it outputs that resource.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class NewRequestNoteDesigner : CommandDesignerBase
    {
        public NewRequestNoteDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            // A single string, so each call targets one request.
            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that the note is for.")
                .WithDataType(typeof(string));

            AddParametersForResourceOfType(ResourceTypes.RequestNote);
            AddOutputsForResourceOfType(ResourceTypes.RequestNote);
        }
    }
}
