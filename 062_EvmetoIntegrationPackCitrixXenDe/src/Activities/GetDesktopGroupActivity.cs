/*
 * The "Get Desktop Group" activity. At design time it builds a GetDesktopGroupDesignContext from
 * the admin address and the base class's gateway. At run time it sends a "Get Desktop Group"
 * command through ExecuteContext over a gateway that logs to the response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Get Desktop Group", ShowInputs = true, ShowFilters = false)]
    public class GetDesktopGroupActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new GetDesktopGroupDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                // Unlike the action activities, this query forwards request.Filters along with the
                // inputs. The command name matches the attribute's display name.
                executeContext.Execute(new ActivityCommand("Get Desktop Group", request.Inputs, request.Filters));
            }
        }
    }
}
