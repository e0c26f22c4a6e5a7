/*
 * Contract for a named command that an activity drives at design time and at run time.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Context;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public interface IActivityCmd
    {
        string Name { get; set; }

        void Design(IDesignContext ctx);
        void Execute (IExecuteContext ctx);
    }
}
