/*
 * Exposes the "Acknowledge Problem" activity by handing both design and execution to the command
 * that CommandFactory returns for that name, so the activity class holds no logic of its own.
 */
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities
{
    [Activity("Acknowledge Problem", ShowInputs = true, ShowFilters = true)]
    public class AcknowledgeProblemActivity : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Acknowledge Problem").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Acknowledge Problem").Execute(ctx);
        }
    }
}
