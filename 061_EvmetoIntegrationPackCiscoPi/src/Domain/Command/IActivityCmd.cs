/*
 * Contract for one activity: a Name, a design step and an execute step.
 */
namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public interface IActivityCmd
    {
        string Name { get; set; }

        void Design(IDesignContext ctx);

        void Execute(IExecuteContext ctx);
    }
}
