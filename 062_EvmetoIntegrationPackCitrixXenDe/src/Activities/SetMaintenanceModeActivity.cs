/*
 * The "Set Maintenance Mode" activity. At design time it builds a SetMaintenanceModeDesignContext
 * from the admin address and the base class's gateway. At run time it passes the request inputs to
 * ExecuteContext as the "Set Maintenance Mode" command.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Set Maintenance Mode", ShowInputs = true, ShowFilters = false)]
    public class SetMaintenanceModeActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new SetMaintenanceModeDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            // The gateway is bound to this response for logging and disposed once the command
            // finishes or throws. Only the inputs are forwarded.
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                executeContext.Execute(new ActivityCommand("Set Maintenance Mode", request.Inputs));
            }
        }
    }
}
