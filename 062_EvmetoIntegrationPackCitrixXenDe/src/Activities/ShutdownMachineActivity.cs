/*
 * The "Shutdown Machine" activity. At design time it builds a ShutdownMachineDesignContext from
 * the admin address and the base class's gateway. At run time it passes the request inputs to
 * ExecuteContext as the "Shutdown Machine" command.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Shutdown Machine", ShowInputs = true, ShowFilters = false)]
    public class ShutdownMachineActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new ShutdownMachineDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            // The gateway is opened per run with response logging and disposed on return or
            // exception. Filters are not forwarded.
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                executeContext.Execute(new ActivityCommand("Shutdown Machine", request.Inputs));
            }
        }
    }
}
