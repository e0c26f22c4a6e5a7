/*
 * Waits for new events. Design adds the base interval input, query inputs, and category and
 * condition filters. Execution sends one test query so a failing configuration stops at once, then
 * polls. Each cycle sleeps, queries events found between the processor's start time and now, and
 * returns an EventPublisher once the processor finds events not already reported.
 */
using System.Collections.Generic;
using System.Linq;

using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

using static Microsoft.SystemCenter.Orchestrator.Integration.Relation;

using static Evmeto.IntegrationPack.Cisco.Pi.Strings.Display;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class MonitorEventsCmd : MonitorCmdBase
    {
        /// <summary>
        /// Keeps the window start and the reported events across cycles of this command instance.
        /// </summary>
        private readonly MonitorEventsProcessor _monitorProcessor = new MonitorEventsProcessor();

        protected override void DoDesign(IDesignContext ctx)
        {
            base.DoDesign(ctx);

            ctx.DesignInput("Device Group").AsString().NotRequired();
            ctx.DesignInput("Virtual Domain").AsString().WithDefaultValue("ROOT-DOMAIN").NotRequired();
            ctx.DesignInput("Sort By").AsString()
                .WithListBrowser(Event.SortFields)
                .WithDefaultValue(Event.SortFields.First())
                .NotRequired();
            ctx.DesignInput("Sort Order").AsString().WithListBrowser(SortOrderOptions.List).WithDefaultValue("Ascending").NotRequired();

            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(Event));

            ctx.DesignFilter("Category").WithRelations(EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith).WithListBrowser(ctx.Config.EventCategories.FilterDisplayNames);
            ctx.DesignFilter("Condition").WithRelations(EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith).WithListBrowser(ctx.Config.EventConditions.FilterDisplayNames);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Converts seconds to milliseconds, so an interval of 15 sleeps 15000 ms.
            int monitorInterval = ctx["Monitor Interval"].AsInt32() * 1000;

            // Not caught here, so a service error on this first call fails the activity.
            RunTestRequest(ctx);

            while (true)
            {
                var start = _monitorProcessor.StartTime;
                // end is read after the sleep, so each window covers at least the interval since
                // start.
                System.Threading.Thread.Sleep(monitorInterval);
                var end = _monitorProcessor.EndTime;

                var query = MonitorEventsQueryBuilder.Build(start, end, ctx);

                var events = GetEvents(query, ctx);

                // Neither an empty result nor one holding only known events moves the start time,
                // so the window grows until something new arrives.
                if (events.Count == 0)
                {
                    continue;
                }

                var processedEvents = _monitorProcessor.ProcessResults(events);

                if (processedEvents.Count == 0)
                {
                    continue;
                }

                return new EventPublisher(processedEvents, ctx);
            }
        }

        private ICollection<Event> GetEvents(Query query, IExecuteContext ctx)
        {
            try
            {
                return ctx.Service.GetEvents(query);
            }
            catch (CiscoPiServiceException ex)
            {
                // Failures while polling are logged and reported, then treated as no events so
                // monitoring continues.
                HandleServiceEx(ctx, ex);
                return new List<Event>();
            }
        }

        private static void RunTestRequest(IExecuteContext ctx)
        {
            var start = System.DateTime.UtcNow;
            var end = start + new System.TimeSpan(0, 0, 0, 0, 100);

            var testQuery = MonitorEventsQueryBuilder.Build(start, end, ctx);

            testQuery.MaxTotalResults = 1;
            testQuery.FullResultSet = true;
            ctx.Service.GetEvents(testQuery);
        }
    }
}
