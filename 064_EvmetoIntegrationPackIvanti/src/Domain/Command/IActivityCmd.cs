/*
 * Contract for the commands that activities obtain from CommandFactory: one design step and one
 * execute step.
 */
using Evmeto.IntegrationPack.Ivanti.Context;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public interface IActivityCmd
    {
        string Name { get; set; }

        void Design(IDesignContext ctx);

        void Execute(IExecuteContext ctx);
    }
}
