/*
 * Defines two Orchestrator activities with no logic of their own. Each asks CommandFactory for the
 * command named by its Strings constant and forwards both the design call and the execute call to
 * it. Design and Execute each make a separate CreateCommand call. The constants passed equal the
 * literal activity names in the attributes.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Assign Alert")]
    public class AssignAlert : ActivityBase
    {
        protected override void Design(Context.IDesignContext ctx)
        {
            CommandFactory.CreateCommand(Strings.AssignAlert).Design(ctx);
        }

        protected override void Execute(Context.IExecuteContext ctx)
        {
            CommandFactory.CreateCommand(Strings.AssignAlert).Execute(ctx);
        }
    }

    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Suspend Alert")]
    public class SuspendAlert : ActivityBase
    {
        protected override void Design(Context.IDesignContext ctx)
        {
            CommandFactory.CreateCommand(Strings.SuspendAlert).Design(ctx);
        }

        protected override void Execute(Context.IExecuteContext ctx)
        {
            CommandFactory.CreateCommand(Strings.SuspendAlert).Execute(ctx);
        }
    }
}
