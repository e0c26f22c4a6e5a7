/*
 * Defines the "Update Record" activity, passing both design and run to the factory's command for
 * that name.
 */
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationPack.Salesforce.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;


namespace Evmeto.IntegrationPack.Salesforce.Activities
{
    [Activity("Update Record")]
    public class UpdateRecord : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Update Record", null).Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            // A new command is built on every Execute, so no state carries between runs.
            CommandFactory.CreateCommand("Update Record", null).Execute(ctx);
        }
    }
}
