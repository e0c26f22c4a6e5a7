/*
 * Runs PowerCLI scripts through a new VsphereScriptBuilder for each connect, run and disconnect
 * step.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public class RunVsphereScriptCmd : RunPowerCliScriptCmd
    {
        internal override IPsScriptBuilder GetScriptBuilder(IExecuteContextPowerCli ctx)
        {
            return new VsphereScriptBuilder(ctx);
        }
    }
}
