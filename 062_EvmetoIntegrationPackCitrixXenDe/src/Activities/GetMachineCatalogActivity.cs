/*
 * The "Get Machine Catalog" activity. At design time it builds a GetMachineCatalogDesignContext
 * from the admin address and the base class's gateway. At run time it sends a "Get Machine
 * Catalog" command through ExecuteContext over a gateway that logs to the response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Get Machine Catalog", ShowInputs = true, ShowFilters = false)]
    public class GetMachineCatalogActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new GetMachineCatalogDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                // Both inputs and filters are forwarded. The gateway lives only for this one
                // command.
                executeContext.Execute(new ActivityCommand("Get Machine Catalog", request.Inputs, request.Filters));
            }
        }
    }
}
