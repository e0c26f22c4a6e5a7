/*
 * Unmanages one node for a time window. Design offers a start default of now and an end default of
 * one day later. Execution reads the node id as a 32-bit integer and sends the window to the
 * service in UTC.
 */
using System;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class UnmanageNodeCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Node ID").AsString();
            ctx.DesignInput("Start Time").AsString().WithDateTimeBrowser().WithDefaultValue(StartTimeDefault).NotRequired();
            ctx.DesignInput("End Time").AsString().WithDateTimeBrowser().WithDefaultValue(EndTimeDefault).NotRequired();
        }

        private static string StartTimeDefault
        {
            // Formatted from local time with no offset, so the default shows the designer's clock
            // time.
            get { return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"); }
        }

        private static string EndTimeDefault
        {
            get { return (DateTime.Now + TimeSpan.FromDays(1)).ToString("yyyy-MM-ddTHH:mm:ss"); }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var nodeId = ctx["Node ID"].AsInt32();
            // Without a Start Time the window starts now. Without an End Time it runs to
            // DateTime.MaxValue.
            var startTime = ctx.ContainsInput("Start Time") ? ctx["Start Time"].AsDateTime().ToUniversalTime() : DateTime.UtcNow;
                var endTime = ctx.ContainsInput("End Time") ? ctx["End Time"].AsDateTime().ToUniversalTime() : DateTime.MaxValue;

                ctx.Service.UnmanageNode(nodeId, startTime, endTime);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Node ID", ctx);
        }
    }
}
