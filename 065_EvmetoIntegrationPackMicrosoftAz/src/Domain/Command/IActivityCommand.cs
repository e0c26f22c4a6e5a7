/*
 * Contract for an activity command: Design works on an IDesignContext, and Execute works on an
 * IExecuteContext.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public interface IActivityCommand
    {
        void Design(IDesignContext ctx);
        void Execute(IExecuteContext ctx);
    }
}
