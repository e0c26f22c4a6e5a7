/*
 * The "Get Machine" activity. At design time it builds a GetMachineDesignContext from the admin
 * address and the base class's gateway. At run time it issues a "Get Machine" command through
 * ExecuteContext over a gateway that logs to the response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Get Machine", ShowInputs = true, ShowFilters = false)]
    public class GetMachineActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new GetMachineDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                // Filters travel with the inputs here, as in the other Get activities, and the
                // gateway is disposed when the using block ends.
                executeContext.Execute(new ActivityCommand("Get Machine", request.Inputs, request.Filters));
            }
        }
    }
}
