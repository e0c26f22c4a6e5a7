/*
 * Contract that each activity's command implements for its design-time and run-time halves.
 */
using Evmeto.IntegrationPack.Autotask.Context;

namespace Evmeto.IntegrationPack.Autotask.Domain.Command
{
    public interface IActivityCmd
    {
        string Name { get; set; }
        void Design(IDesignContext ctx);

        void Execute(IExecuteContext ctx);
    }
}
