/*
 * Maps the upload command's parameters for the EntryId parameter set. Form is fixed to the
 * selected form's name, and EntryId comes from the smart parameter named after field 1. Field
 * comes from FieldName, and FileName and Content come from the smart parameters of those names
 * declared by the designer.
 */
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class SetEntryAttachmentFinalizer : BaseActivityFinalizer
    {
        public SetEntryAttachmentFinalizer(IFinalizeContext finalizeContext, IHelixFormCollection formCollection) : base(finalizeContext, formCollection)
        {
        }

        public override void Run()
        {
            UsingParameterSet("EntryId")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("Form").UsingConstant(Form.Name)
                .SetParameter("EntryId").UsingSmartParameter(EntryIdName)
                .SetParameter("Field").UsingSmartParameter("FieldName")
                .SetParameter("FileName").UsingSmartParameter("FileName")
                .SetParameter("Content").UsingSmartParameter("Content");
        }
    }
}
