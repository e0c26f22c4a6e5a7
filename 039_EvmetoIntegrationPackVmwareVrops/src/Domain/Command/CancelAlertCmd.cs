/*
 * Cancels one or more alerts given as a comma-separated "Alert ID" input, and publishes nothing.
 */
using System.Linq;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class CancelAlertCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert ID").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Entries are trimmed and blanks dropped, so "a, ,b" splits to "a"," ","b" and ends as
            // ["a","b"].
            var alertIds = ctx.GetInputValue("Alert ID").AsString().Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            ctx.Service.CancelAlerts(alertIds);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert ID", ctx);
        }
    }
}
