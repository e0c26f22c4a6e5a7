/*
 * Changes litigation-hold settings on an Exchange mailbox by running Set-Mailbox with inputs bound
 * through EnableMailboxLitigationHoldCmd.InputBindings, then echoes the mailbox identity as the
 * output. Only the mailbox identity is required; the hold date, duration and owner are optional.
 */
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.PsGateway;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class UpdateMailboxLitigationHoldCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Mailbox Identity").AsString();
            ctx.DesignOutput("Mailbox Identity").AsString();

            ctx.DesignInput("Litigation Hold Date (UTC)").AsString().WithDateTimeBrowser().NotRequired();
            ctx.DesignInput("Litigation Hold Duration (days)").AsInt32().NotRequired();
            ctx.DesignInput("Litigation Hold Owner").AsString().NotRequired();
        }

        protected override Common.PowerShellFramework.Context.IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            return new SingleValuePublisher("Mailbox Identity", ctx["Mailbox Identity"].AsString());
        }

        private static PsRequest BuildRequest(Common.PowerShellFramework.Context.IInputContext ctx)
        {
            // The parameter mapping is shared with EnableMailboxLitigationHoldCmd, so a change
            // there also changes what this command sends to Set-Mailbox.
            return new PsRequestBuilder("Set-Mailbox").BindInputs(EnableMailboxLitigationHoldCmd.InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Mailbox Identity", ctx);
        }
    }
}
