/*
 * Suppresses alerts for one or more entities given as '|'-separated URIs, optionally within a
 * start and end time. Both times are converted to UTC before the service call.
 */
using System;
using System.Linq;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class SuppressAlertCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Entity URI").AsString();
            ctx.DesignInput("Start Time").AsString().WithDateTimeBrowser().NotRequired();
            ctx.DesignInput("End Time").AsString().WithDateTimeBrowser().NotRequired();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var uriStr = ctx["Entity URI"].AsString();
            var uris = uriStr.Split('|').ToList();

            // An omitted time goes to the service as null. A given time is parsed and then
            // converted to UTC, being treated as local unless it is already UTC.
            var startTime = ctx.ContainsInput("Start Time") ? (DateTime?) ctx["Start Time"].AsDateTime().ToUniversalTime() : null;
            var endTime = ctx.ContainsInput("End Time") ? (DateTime?) ctx["End Time"].AsDateTime().ToUniversalTime() : null;

            ctx.Service.SuppressAlerts(uris, startTime, endTime);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity URI", ctx);
        }
    }
}
