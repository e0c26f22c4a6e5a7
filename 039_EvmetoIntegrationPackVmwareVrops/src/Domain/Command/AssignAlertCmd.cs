/*
 * Parses a comma-separated list of alert IDs and an optional user ID, then passes both to the
 * service's AssignAlerts call. The activity returns NullPublisher rather than any alert data.
 */
using System.Linq;
using Evmeto.Common.Integration.Extensions;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class AssignAlertCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert ID").AsString();
            ctx.DesignInput("User ID").AsString().NotRequired();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Splits on commas, trims each piece and drops blanks, so " a1, ,a2," becomes
            // ["a1","a2"]. An all-blank input gives an empty list.
            var alertId = ctx.GetInputValue("Alert ID").AsString()
                .Split(new [] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0).ToList();

            // Without a User ID input, null is passed as the user. A supplied value is trimmed
            // first.
            if (ctx.ContainsInput("User ID"))
            {
                var userId = ctx.GetInputValue("User ID").AsString().Trim();
                ctx.Service.AssignAlerts(alertId, userId);
            }
            else
            {
                ctx.Service.AssignAlerts(alertId, null);
            }

            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert ID", ctx);
        }
    }
}
