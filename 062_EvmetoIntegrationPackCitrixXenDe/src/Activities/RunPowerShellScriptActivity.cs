/*
 * The "Run PowerShell Script" activity. At design time it builds a
 * RunPowerShellScriptDesignContext from the admin address and the base class's gateway. At run
 * time it passes the request inputs to ExecuteContext as the "Run PowerShell Script" command.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [Activity("Run PowerShell Script", ShowInputs = true, ShowFilters = false)]
    public class RunPowerShellScriptActivity : ActivityBase
    {
        protected override IDesignContext CreateDesignContext(IActivityDesigner designer, IPsGateway psGateway)
        {
            return new RunPowerShellScriptDesignContext(designer, Configuration.XenDesktopAdminAddress, psGateway);
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response)
        {
            // The gateway is opened per run with response logging and disposed on return or
            // exception. Filters are not forwarded.
            using (var psGateway = CreatePsGateway(response))
            {
                var executeContext = new ExecuteContext(psGateway, response);
                executeContext.Execute(new ActivityCommand("Run PowerShell Script", request.Inputs));
            }
        }
    }
}
