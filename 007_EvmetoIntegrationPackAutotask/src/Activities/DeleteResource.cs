using Evmeto.IntegrationPack.Autotask.Context;
using Evmeto.IntegrationPack.Autotask.Domain;
using Evmeto.IntegrationPack.Autotask.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Activities
{
    /// <summary>
    /// Has no Activity attribute, unlike the other resource activities; design and run work still
    /// go to the command.
    /// </summary>
    public class DeleteResource : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // Creates a fresh command from the same display name used by Execute below.
            CommandFactory.CreateCommand(Display.DeleteResource).Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand(Display.DeleteResource).Execute(ctx);
        }
    }
}
