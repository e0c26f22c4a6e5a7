/*
 * Maps the download command's parameters for the EntryId parameter set. Connection, EntryId and
 * Field come from smart parameters the designer declared, while Form is fixed at finalize time to
 * the selected form's name.
 */
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class GetEntryAttachmentFinalizer : BaseActivityFinalizer
    {
        public GetEntryAttachmentFinalizer(IFinalizeContext finalizeContext, IHelixFormCollection formCollection)
            : base(finalizeContext, formCollection)
        {
        }

        public override void Run()
        {
            UsingParameterSet("EntryId")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("Form").UsingConstant(Form.Name)
                .SetParameter("EntryId").UsingSmartParameter(EntryIdName)
                .SetParameter("Field").UsingSmartParameter("FieldName");
        }
    }
}
