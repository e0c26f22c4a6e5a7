/*
 * Orchestrator activity that hands design and execution to the command the factory builds for "Get
 * Alerts", creating a new command on every call. The base class supplies the contexts, license
 * check and connection settings.
 */
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities
{
    [Activity("Get Alerts", ShowInputs = true, ShowFilters = true)]
    public class GetAlertsActivity : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Alerts").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Alerts").Execute(ctx);
        }
    }
}
