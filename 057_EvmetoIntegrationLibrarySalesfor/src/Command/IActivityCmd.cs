/*
 * Contract for an activity command: a settable name, a design-time step and a run-time step.
 */
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    public interface IActivityCmd
    {
        string Name { get; set; }
        void Design(IDesignContext ctx);
        void Execute(IExecuteContext ctx);
    }
}
