/*
 * Splits a comma-separated Alert ID input into trimmed, non-blank IDs and asks the service to
 * release those alerts' owner. It returns NullPublisher.
 */
using System.Linq;
using Evmeto.Common.Integration.Extensions;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class ReleaseAlertOwnerCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert ID").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // " a1, ,a2" becomes ["a1","a2"]. Blank pieces are dropped both by the split option
            // and by the length check after trimming.
            var alertId = ctx.GetInputValue("Alert ID").AsString()
                .Split(new [] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            ctx.Service.ReleaseAlertsOwner(alertId);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert ID", ctx);
        }
    }
}
