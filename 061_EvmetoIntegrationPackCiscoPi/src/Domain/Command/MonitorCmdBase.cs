/*
 * Base for the polling activities. It adds a Monitor Interval input in seconds with a default of
 * 30 and rejects intervals under 15. It logs and reports service failures under a title built from
 * Name, such as "Monitor Events failure".
 */
using System.Globalization;

using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Service;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public abstract class MonitorCmdBase : ActivityCmdBase
    {
        protected const int MinMonitorInterval = 15;

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Monitor Interval").AsInt32().WithDefaultValue(30);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateMinValue("Monitor Interval", ctx, MinMonitorInterval);
        }

        protected void HandleServiceEx(IExecuteContext ctx, CiscoPiServiceException ex)
        {
            string title = string.Format(CultureInfo.InvariantCulture, "{0} failure", Name);
            ctx.Logger.LogError(string.Format(CultureInfo.InvariantCulture, "{0}: {1}.", title, ex.Message));
            ctx.Logger.ReportError(title, ex.Message);
        }
    }
}
