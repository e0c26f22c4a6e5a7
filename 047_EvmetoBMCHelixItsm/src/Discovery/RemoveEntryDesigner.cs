/*
 * Declares the design-time parameters for removing a Helix entry: the mandatory entry ID plus two
 * optional switches, with string output. Nothing here runs until a form is chosen, because the
 * base Run only calls OnFormSelected after that.
 */
using System.Management.Automation;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public sealed class RemoveEntryDesigner : BaseActivityDesigner
    {
        public RemoveEntryDesigner(IDesignContext designContext, IHelixFormCollection formCollection)
            : base(designContext, formCollection)
        {
        }

        protected override void OnFormSelected()
        {
            AddEntryIdParameter("The Entry ID of the entry to remove.")
                .IsMandatory(true);

            // Typed as the PowerShell SwitchParameter, so each of these two parameters is a flag
            // that is either present or absent.
            AddSmartParameter("NoCascade")
                .WithDescription(
                    "Indicates that you do not want to run the workflow when the entry is removed.")
                .WithDataType(typeof(SwitchParameter))
                .IsMandatory(false);

            AddSmartParameter("Force")
                .WithDescription(
                    "Indicates that you want to remove individual entries that are not retrieved from the join schema.")
                .WithDataType(typeof(SwitchParameter))
                .IsMandatory(false);

            AddOutputType(typeof(string));
        }
    }
}
