/*
 * The "Assign User" activity. At design time it builds an AssignUserDesignContext from the admin
 * address and the base class's gateway. At run time it passes the request inputs to ExecuteContext
 * as the "Assign User" command.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Assign User", ShowInputs = true, ShowFilters = false)]
    public class AssignUserActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new AssignUserDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            // The gateway is opened per run, bound to the response for logging, and disposed after
            // ExecuteContext finishes or throws. No filters are forwarded.
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                executeContext.Execute(new ActivityCommand("Assign User", request.Inputs));
            }
        }
    }
}
