/*
 * The "Remove Machine" activity. At design time it builds a RemoveMachineDesignContext from the
 * admin address and the base class's gateway. At run time it passes the request inputs to
 * ExecuteContext as the "Remove Machine" command.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Remove Machine", ShowInputs = true, ShowFilters = false)]
    public class RemoveMachineActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new RemoveMachineDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            // The gateway is opened per run with response logging and disposed on return or
            // exception. Only the inputs are forwarded.
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                executeContext.Execute(new ActivityCommand("Remove Machine", request.Inputs));
            }
        }
    }
}
