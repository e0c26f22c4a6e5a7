/*
 * Binds the create command: connection, the selected form's name as a constant, and all field
 * inputs gathered into a single Values hashtable.
 */
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class NewEntryFinalizer : BaseActivityFinalizer
    {
        public NewEntryFinalizer(IFinalizeContext finalizeContext, IHelixFormCollection formCollection)
            : base(finalizeContext, formCollection)
        {
        }

        public override void Run()
        {
            this.UsingParameterSet("Default")
                .SetParameter("Connection").UsingSmartParameter("Connection")
                .SetParameter("Form").ToConstantValue(Form.Name)
                .SetParameter("Values").UsingDynamicSmartParameters();
        }
    }
}
