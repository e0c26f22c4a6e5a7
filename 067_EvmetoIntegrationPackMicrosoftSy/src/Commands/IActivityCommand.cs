/*
 * Splits an activity into two calls, a design step and an execution step, each given its own
 * context.
 */
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands
{
    public interface IActivityCommand
    {
        void Design(IDesignContext ctx);
        void Execute(IExecuteContext ctx);
    }
}
