/*
 * Splits a comma-separated Alert ID input into trimmed IDs and suspends those alerts for the given
 * number of minutes through the service. It returns NullPublisher.
 */
using System.Linq;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class SuspendAlertCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert ID").AsString();
            // The default of 1 matches the minimum enforced in Validate, so the designer default
            // always passes validation.
            ctx.DesignInput("Minutes").AsInt32().WithDefaultValue(1);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var alertId = ctx.GetInputValue("Alert ID").AsString()
                .Split(new [] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            // Every parsed ID receives this same timeout value.
            var timeoutMinutes = ctx.GetInputValue("Minutes").AsInt32();
            ctx.Service.SuspendAlert(alertId, timeoutMinutes);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert ID", ctx);
            ValidateRequiredInput("Minutes", ctx);
            // Zero or negative minutes are rejected before DoExecute reaches the service.
            ValidateMinValue("Minutes", 1, ctx);
        }
    }
}
