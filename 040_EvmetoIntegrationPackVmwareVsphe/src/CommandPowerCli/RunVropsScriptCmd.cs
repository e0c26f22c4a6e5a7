/*
 * Runs PowerCLI scripts through a new VropsScriptBuilder for each connect, run and disconnect
 * step.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public class RunVropsScriptCmd : RunPowerCliScriptCmd
    {
        internal override IPsScriptBuilder GetScriptBuilder(IExecuteContextPowerCli ctx)
        {
            return new VropsScriptBuilder(ctx);
        }
    }
}
