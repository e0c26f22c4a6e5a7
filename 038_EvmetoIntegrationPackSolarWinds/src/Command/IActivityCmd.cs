/*
 * Contract the activity classes call into: Design runs with a design context, and Execute runs
 * with an execute context.
 */
using Evmeto.IntegrationPack.SolarWinds.Context;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public interface IActivityCmd
    {
        string Name { get; set; }
        void Design(IDesignContext ctx);

        void Execute(IExecuteContext ctx);
    }
}
