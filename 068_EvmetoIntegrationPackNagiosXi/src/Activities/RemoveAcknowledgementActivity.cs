/*
 * Orchestrator activity that hands design and execution to the command the factory returns for
 * "Remove Acknowledgement", creating a new command on every call. The base class supplies the
 * contexts, license check and connection settings.
 */
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities
{
    [Activity("Remove Acknowledgement", ShowInputs = true, ShowFilters = true)]
    public class RemoveAcknowledgementActivity : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Remove Acknowledgement").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Remove Acknowledgement").Execute(ctx);
        }
    }
}
