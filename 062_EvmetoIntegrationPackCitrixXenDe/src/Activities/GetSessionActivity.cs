/*
 * The "Get Session" activity. At design time it builds a GetSessionDesignContext from the admin
 * address and the base class's gateway. At run time it sends a "Get Session" command through
 * ExecuteContext over a gateway that logs to the response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Get Session", ShowInputs = true, ShowFilters = false)]
    public class GetSessionActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new GetSessionDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                // As in the other Get activities, request.Filters is passed along with the inputs.
                // The gateway is disposed afterwards even if the command throws.
                executeContext.Execute(new ActivityCommand("Get Session", request.Inputs, request.Filters));
            }
        }
    }
}
