/*
 * Hands each of the six values declared by SetRequestDesigner, from Connection through
 * RunbookOwner, to the activity parameter of the same name using the smart parameter form. The
 * optional State, StateReason, Message and RunbookOwner are mapped exactly like the mandatory
 * Connection and RequestId.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using Core;
    using IntegrationModule.Discovery;

    public sealed class SetRequestFinalizer : ActivityFinalizerBase
    {
        public SetRequestFinalizer(IFinalizeContext context, IAutomationPortalService portalService)
            : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            SetParameter("Connection").UsingSmartParameter("Connection");
            SetParameter("RequestId").UsingSmartParameter("RequestId");
            SetParameter("State").UsingSmartParameter("State");
            SetParameter("StateReason").UsingSmartParameter("StateReason");
            SetParameter("Message").UsingSmartParameter("Message");
            SetParameter("RunbookOwner").UsingSmartParameter("RunbookOwner");
        }
    }
}
