/*
 * Contract for a named command that an activity calls to lay out its designer inputs and to run
 * its work.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public interface IActivityCmd
    {
        string Name { get; set; }
        void Design(IDesignContext ctx);
        void Execute(IExecuteContext ctx);
    }
}
