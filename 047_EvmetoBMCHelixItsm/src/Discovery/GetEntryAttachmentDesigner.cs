/*
 * Declares the design-time parameters for downloading an attachment from a Helix entry: a labels
 * toggle, the mandatory entry ID, and a mandatory choice limited to the form's attachment fields.
 * The declared output type is byte.
 */
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class GetEntryAttachmentDesigner : BaseActivityDesigner
    {
        public GetEntryAttachmentDesigner(IDesignContext designContext, IHelixFormCollection formCollection) : base(designContext, formCollection)
        {
        }

        protected override void OnFormSelected()
        {
            AddDiscovery("Display Field Labels")
                .WithBooleanBrowser()
                .WithValue(UseFieldLabels);

            AddEntryIdParameter("The Entry ID of the entry to download from.")
                .IsMandatory(true);

            // Options list only AttachmentField instances, shown by label or by name according to
            // the toggle added above.
            AddSmartParameter("FieldName")
                .WithDescription("The name of the attachment field to downoload from.")
                .WithDataType(typeof(string))
                .WithFieldOptions(AllFields.Where(x => x is AttachmentField), DisplayNameSelector())
                .IsMandatory(true);

            AddOutputType(typeof(byte));
        }
    }
}
