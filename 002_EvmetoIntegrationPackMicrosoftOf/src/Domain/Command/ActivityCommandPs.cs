/*
 * Runs a PowerShell-backed command in a fixed order: Validate, then DoExecute, then publishing its
 * result to the activity response. Any exception along the way is rethrown as
 * CommandFailureException, prefixed with the command Name and keeping the original as the inner
 * exception.
 */
using System;
using Evmeto.Common.PowerShellFramework.Context;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command
{
    public abstract class ActivityCommandPs : ActivityCommandBase
    {
        public override  void Execute(IExecuteContext ctx)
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

        protected abstract IPsObjectPublisher DoExecute(IExecuteContext ctx);
    }
}
