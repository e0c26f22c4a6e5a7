/*
 * Contract for an activity command: a name, plus a design-time step and a run-time step.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public interface IActivityCmd
    {
        string Name { get; set; }

        void Design(IDesignContext ctx);
        void Execute(IExecuteContext ctx);
    }
}
