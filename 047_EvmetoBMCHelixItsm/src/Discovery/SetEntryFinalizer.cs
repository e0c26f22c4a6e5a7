/*
 * Binds the update command: connection, form name, target entry ID, and the changed field values
 * as one hashtable.
 */
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class SetEntryFinalizer : BaseActivityFinalizer
    {
        public SetEntryFinalizer(IFinalizeContext finalizeContext, IHelixFormCollection formCollection)
            : base(finalizeContext, formCollection)
        {
        }

        public override void Run()
        {
            this.UsingParameterSet("EntryId")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("Form").ToConstantValue(Form.Name)
                .SetParameter("EntryId").UsingSmartParameter(EntryIdName)
                .SetParameter("Values").UsingDynamicSmartParameters();
        }
    }
}
