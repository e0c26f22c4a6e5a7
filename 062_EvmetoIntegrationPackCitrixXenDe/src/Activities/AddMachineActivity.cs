/*
 * The "Add Machine" activity. At design time it builds an AddMachineDesignContext from the
 * configured admin address and the gateway that ActivityBase supplies. At run time it runs an "Add
 * Machine" command through ExecuteContext.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Add Machine", ShowInputs = true, ShowFilters = false)]
    public class AddMachineActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new AddMachineDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            // A fresh gateway logs to this response and is disposed when the command returns or
            // throws. Only the inputs are forwarded, not the filters.
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                executeContext.Execute(new ActivityCommand("Add Machine", request.Inputs));
            }
        }
    }
}
