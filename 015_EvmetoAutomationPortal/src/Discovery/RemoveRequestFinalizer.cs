/*
 * Maps Connection, RequestId and the optional Purge flag from RemoveRequestDesigner to the
 * activity parameters of the same names, without choosing any parameter set.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using IntegrationModule.Discovery;
    using Core;

    public sealed class RemoveRequestFinalizer : ActivityFinalizerBase
    {
        public RemoveRequestFinalizer(IFinalizeContext context, IAutomationPortalService portalService)
            : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            SetParameter("Connection").ToParameter("Connection");
            SetParameter("RequestId").ToParameter("RequestId");
            SetParameter("Purge").ToParameter("Purge");
        }
    }
}
