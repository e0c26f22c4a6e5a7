/*
 * Designs the create-entry activity: one input per field that can be set at creation, plus a
 * string output.
 */
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class NewEntryDesigner : BaseActivityDesigner
    {
        public NewEntryDesigner(IDesignContext designContext, IHelixFormCollection formCollection)
            : base(designContext, formCollection)
        {
        }

        protected override void OnFormSelected()
        {
            AddDiscovery("Display Field Labels")
                .WithBooleanBrowser()
                .WithValue(UseFieldLabels);

            // Fields protected at create are left out, and mandatory fields become required
            // inputs, unlike in SetEntryDesigner.
            MutableFields
                .Where(x => !x.IsProtectedAtCreate)
                .Accept(new SmartParameterVisitor(DesignContext)
                {
                    MakeMandatoryFieldsRequired = true,
                    UseFieldLabels = UseFieldLabels
                });

            AddOutputType(typeof(string));
        }
    }
}
