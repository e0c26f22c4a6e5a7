/*
 * Declares the inputs for removing a request: a mandatory Hashtable connection and integer request
 * ID, plus an optional boolean Purge flag. No outputs are declared.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using System.Collections;
    using Core;
    using IntegrationModule.Discovery;

    public class RemoveRequestDesigner : ActivityDesignerBase
    {
        public RemoveRequestDesigner(IDesignContext context, IAutomationPortalService automationPortalService)
            : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            AddSmartParameter("RequestId")
                .WithDataType<int>()
                .IsMandatory(true);

            // Purge is not mandatory, so a removal can be configured without setting it.
            AddSmartParameter("Purge")
                .WithDataType<bool>();
        }
    }
}
