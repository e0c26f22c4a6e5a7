/*
 * Designs the update-entry activity: a mandatory entry ID, one input per mutable field, and a
 * string output.
 */
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class SetEntryDesigner : BaseActivityDesigner
    {
        public SetEntryDesigner(IDesignContext designContext, IHelixFormCollection formCollection)
            : base(designContext, formCollection)
        {
        }

        protected override void OnFormSelected()
        {
            AddDiscovery("Display Field Labels")
                .WithBooleanBrowser()
                .WithValue(UseFieldLabels);

            AddEntryIdParameter("The Entry ID of the entry to update.")
                .IsMandatory(true);

            // Includes every mutable field and does not set MakeMandatoryFieldsRequired, so an
            // update can leave any field unset.
            MutableFields.Accept(new SmartParameterVisitor(DesignContext)
            {
                UseFieldLabels = UseFieldLabels
            });

            AddOutputType(typeof(string));
        }
    }
}
