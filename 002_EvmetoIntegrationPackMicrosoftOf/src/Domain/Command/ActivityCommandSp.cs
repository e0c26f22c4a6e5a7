/*
 * Follows the same validate, execute and publish sequence as the PowerShell variant, but DoExecute
 * yields an IPublisher. Failures are rethrown as CommandFailureException carrying the command Name
 * and the original exception.
 */
using System;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command
{
    public abstract class ActivityCommandSp : ActivityCommandBase
    {
        public override void Execute(IExecuteContext ctx)
        {
            try
            {
                Validate(ctx);
                DoExecute(ctx).Publish(ctx.ActivityResponse);
            }
            catch (Exception ex)
            {
                throw new CommandFailureException($"{Name} failure. {ex.Message}", ex);
            }
        }

        protected abstract IPublisher DoExecute(IExecuteContext ctx);
    }
}
