/*
 * Acknowledges one or more alerts. At design time it declares two string inputs. At run time it
 * reads them, turns the ID text into a list of numbers, checks that list with
 * ValidateAlertObjectIds, and then passes the list and the note to the service.
 */
using System.Linq;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class AcknowledgeAlertCmd : SolarWindsCmd
    {
        #region SolarWindsCmd Members

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert Trigger Object ID").AsString();
            ctx.DesignInput("Append Note").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var alertObjectIdString = ctx["Alert Trigger Object ID"].AsString();
            var notes = ctx["Append Note"].AsString();

            // Each comma-separated piece is parsed as a long, and spaces around a piece are
            // allowed, so "12, 34" gives [12, 34]. An empty piece, as in "12,,34" or after a
            // trailing comma, throws FormatException before any alert is touched.
            var alertObjectIdStringList = alertObjectIdString.Split(',').Select(long.Parse).ToList();
            ValidateAlertObjectIds(alertObjectIdStringList, ctx);

            ctx.Service.AcknowledgeAlerts(alertObjectIdStringList, notes);

            // This activity publishes no outputs.
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert Trigger Object ID", ctx);
            ValidateRequiredInput("Append Note", ctx);
        }
        #endregion
    }
}
