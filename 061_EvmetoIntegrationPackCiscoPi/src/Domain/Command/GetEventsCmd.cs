/*
 * Fetches events once. Design declares the same optional group, domain, sort and cap inputs as the
 * device query, a Count output, outputs from the Event type, and filters on category, condition
 * and event time. Execution checks the cap and builds the query with EventQueryBuilder. It then
 * fetches events and hands them to EventPublisher, which converts category and condition back to
 * display names before publishing.
 */
using System.Collections.Generic;
using System.Linq;

using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using static Evmeto.IntegrationPack.Cisco.Pi.Strings.Display;

using static Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class GetEventsCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Device Group").AsString().NotRequired();
            ctx.DesignInput("Virtual Domain").AsString().WithDefaultValue("ROOT-DOMAIN").NotRequired();
            ctx.DesignInput("Sort By").AsString()
                .WithListBrowser(Event.SortFields)
                .WithDefaultValue(Event.SortFields.First())
                .NotRequired();
            ctx.DesignInput("Sort Order").AsString()
                .WithListBrowser(SortOrderOptions.List)
                .WithDefaultValue("Ascending")
                .NotRequired();
            ctx.DesignInput("Max Results").AsInt32().WithDefaultValue(1000).NotRequired();

            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(Event));

            // The browsers show configured display names; EventQueryBuilder turns the chosen name
            // back into its internal name when the query is built.
            ctx.DesignFilter("Category").WithRelations(EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith).WithListBrowser(ctx.Config.EventCategories.FilterDisplayNames);
            ctx.DesignFilter("Condition").WithRelations(EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith).WithListBrowser(ctx.Config.EventConditions.FilterDisplayNames);
            // The two time filters differ only in time zone; EventQueryBuilder.IsLocalDateTime
            // treats the first as local and the "(UTC)" one as UTC.
            ctx.DesignFilter("Event Found At").WithRelations(LessThan | GreaterThan | LessThanOrEqualTo | GreaterThanOrEqualTo).WithDateTimeBrowser();
            ctx.DesignFilter("Event Found At (UTC)").WithRelations(LessThan | GreaterThan | LessThanOrEqualTo | GreaterThanOrEqualTo).WithDateTimeBrowser();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var query = EventQueryBuilder.Build(ctx);

            var events = ctx.Service.GetEvents(query);

            return new EventPublisher(events, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Max Results is checked only when supplied and must be at least 1.
            if (ctx.ContainsInput("Max Results"))
            {
                ValidateMinValue("Max Results", ctx, 1);
            }
        }
    }
}
