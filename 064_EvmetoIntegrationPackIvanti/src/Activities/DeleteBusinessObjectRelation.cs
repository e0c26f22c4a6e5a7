/*
 * Delete Relationship activity. The statically imported DeleteRelationship name labels it and
 * selects its command from CommandFactory. Design and Execute each obtain a separate command
 * instance per call.
 */
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using static Evmeto.IntegrationPack.Ivanti.Domain.Strings.Display;

namespace Evmeto.IntegrationPack.Ivanti.Activities
{    
    [Activity(DeleteRelationship)]
    public class DeleteBusinessObjectRelation : ActivityBase
    {
        protected override void Design(IDesignContext ctx) =>
            CommandFactory.CreateCommand(DeleteRelationship).Design(ctx);

        protected override void Execute(IExecuteContext ctx) =>
            CommandFactory.CreateCommand(DeleteRelationship).Execute(ctx);
    }
}
