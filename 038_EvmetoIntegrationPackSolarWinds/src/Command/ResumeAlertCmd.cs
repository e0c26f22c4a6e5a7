/*
 * Resumes alerts for one or more entities. The Entity URI input holds URIs separated by '|', and
 * all of them go to the service in one call with nothing published back.
 */
using System.Linq;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class ResumeAlertCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Entity URI").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var uriStr = ctx["Entity URI"].AsString();
            // Split keeps empty entries, so "a||b" gives three items.
            var uris = uriStr.Split('|').ToList();
            ctx.Service.ResumeAlerts(uris);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Entity URI", ctx);
        }
    }
}
