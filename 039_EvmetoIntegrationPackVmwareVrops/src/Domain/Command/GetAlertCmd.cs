/*
 * Queries alerts with optional time, type and subtype filters and an optional "Limit" input. It
 * publishes one record per alert plus "Alert Count". Alert types are fetched from the service both
 * at design time and at run time. At design they fill the Type and Subtype list browsers. At run
 * they go to the query builder and to the publisher.
 */
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command.Query;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class GetAlertCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // The browser lists come from the live service, so design needs a working connection.
            var alertTypes = ctx.Service.GetAlertTypes(false);
            var alertTypeNames = GetAlertTypeNames(alertTypes);
            var alertSubtypeNames = GetAlertSubtypeNames(alertTypes);

            ctx.DesignInput("Limit").AsInt32().NotRequired();
            ctx.DesignCorrelatedOutputs(typeof(Alert));
            ctx.DesignOutput("Alert Count").AsNumber();
            // Each time filter accepts only the After and Before relations.
            ctx.DesignFilter("Start Time UTC").AsDateTime(Relation.After | Relation.Before);
            ctx.DesignFilter("Cancel Time UTC").AsDateTime(Relation.After | Relation.Before);
            ctx.DesignFilter("Update Time UTC").AsDateTime(Relation.After | Relation.Before);
            ctx.DesignFilter("Type").AsString().WithListBrowser(alertTypeNames);
            ctx.DesignFilter("Subtype").AsString().WithListBrowser(alertSubtypeNames);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Types are fetched again here because the design-time list is not kept.
            var alertTypes = ctx.Service.GetAlertTypes(false);
            var queryParams = new AlertQueryBuilder(ctx.ActivityFilters, alertTypes).Build();
            var pageRequestInfo = new PageRequestInfo();
            // When Limit is absent, PageRequestInfo keeps its defaults.
            if (ctx.ContainsInput("Limit"))
                pageRequestInfo.Limit = ctx["Limit"].AsInt32();

            var alerts = ctx.Service.QueryAlerts(queryParams, pageRequestInfo);
            return new AlertPublisher(alerts, alertTypes);
        }

        /// <summary>
        /// Every input is optional, so there is nothing to check.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}
