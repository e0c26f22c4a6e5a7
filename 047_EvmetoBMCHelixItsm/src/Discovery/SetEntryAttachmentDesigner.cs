/*
 * Declares the design-time parameters for uploading an attachment into a Helix entry: a labels
 * toggle, the entry ID, the binary content with its file name, and the target attachment field,
 * with string output. Each of the four parameters is mandatory.
 */
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class SetEntryAttachmentDesigner : BaseActivityDesigner
    {
        public SetEntryAttachmentDesigner(IDesignContext designContext, IHelixFormCollection formCollection) : base(designContext, formCollection)
        {
        }

        protected override void OnFormSelected()
        {
            AddDiscovery("Display Field Labels")
                .WithBooleanBrowser()
                .WithValue(UseFieldLabels);

            AddEntryIdParameter("The Entry ID of the entry to update.")
                .IsMandatory(true);

            // Typed byte[] so the activity receives raw bytes; the finalizer passes FileName
            // alongside it.
            AddSmartParameter("Content")
                .WithDescription("The binary content to upload.")
                .WithDataType(typeof(byte[]))
                .IsMandatory(true);

            AddSmartParameter("FileName")
                .WithDescription("The name of the file associated with the content.")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            // Uses the same AttachmentField filter and label-or-name display as the download
            // designer.
            AddSmartParameter("FieldName")
                .WithDescription("The name of the attachment field.")
                .WithDataType(typeof(string))
                .WithFieldOptions(AllFields.Where(x => x is AttachmentField), DisplayNameSelector())
                .IsMandatory(true);

            AddOutputType(typeof(string));
        }
    }
}
