/*
 * Binds the remove command's EntryId parameter set to the connection, the entry ID input and the
 * selected form's name.
 */
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class RemoveEntryFinalizer : BaseActivityFinalizer
    {
        public RemoveEntryFinalizer(IFinalizeContext finalizeContext, IHelixFormCollection formCollection)
            : base(finalizeContext, formCollection)
        {
        }

        public override void Run()
        {
            this.UsingParameterSet("EntryId")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("EntryId").UsingSmartParameter(EntryIdName)
                .SetParameter("Form").UsingConstant(Form.Name);
        }
    }
}
