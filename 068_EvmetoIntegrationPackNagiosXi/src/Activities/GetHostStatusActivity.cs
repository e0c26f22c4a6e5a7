/*
 * Orchestrator activity that hands design and execution to the "Get Host Status" command from the
 * factory, creating a new command on every call. The base class supplies the contexts and the
 * validated connection.
 */
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities
{
    [Activity("Get Host Status", ShowInputs = true, ShowFilters = true)]
    public class GetHostStatusActivity : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Host Status").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Host Status").Execute(ctx);
        }
    }
}
