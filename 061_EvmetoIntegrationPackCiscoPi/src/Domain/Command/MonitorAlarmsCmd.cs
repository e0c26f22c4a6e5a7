/*
 * Waits for new or updated alarms. Design adds the base interval input, two booleans choosing new
 * and/or updated alarms, query inputs, and category and condition filters. Execution requires at
 * least one boolean to be true and sends one test query. It then polls: each cycle sleeps, queries
 * the window since the processor's start time, and returns a publisher once alarms not already
 * reported appear.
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
    public class MonitorAlarmsCmd : MonitorCmdBase
    {
        /// <summary>
        /// Holds the window start and the alarms already reported; it lives with this command
        /// instance, so state carries across polling cycles.
        /// </summary>
        private readonly MonitorAlarmsProcessor _monitorProcessor = new MonitorAlarmsProcessor();

        protected override void DoDesign(IDesignContext ctx)
        {
            base.DoDesign(ctx);

            ctx.DesignInput("Monitor New").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("Monitor Updated").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("Device Group").AsString().NotRequired();
            ctx.DesignInput("Virtual Domain").AsString().WithDefaultValue("ROOT-DOMAIN").NotRequired();
            ctx.DesignInput("Sort By").AsString()
                .WithListBrowser(Alarm.SortFields)
                .WithDefaultValue(Alarm.SortFields.First())
                .NotRequired();
            ctx.DesignInput("Sort Order").AsString().WithListBrowser(SortOrderOptions.List).WithDefaultValue("Ascending").NotRequired();

            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(Alarm));

            ctx.DesignFilter("Category").WithRelations(EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith).WithListBrowser(ctx.Config.AlarmCategories.FilterDisplayNames);
            ctx.DesignFilter("Condition").WithRelations(EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith).WithListBrowser(ctx.Config.AlarmConditions.FilterDisplayNames);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            base.Validate(ctx);
            ValidateRequiredInput("Monitor New", ctx);
            ValidateRequiredInput("Monitor Updated", ctx);

            bool monitorNew     = ctx["Monitor New"].AsBoolean();
            bool monitorUpdated = ctx["Monitor Updated"].AsBoolean();

            // With both flags false, MonitorAlarmsQueryBuilder would have no time field to filter
            // on.
            if (!monitorNew && !monitorUpdated)
            {
                throw ExceptionFactory.MonitorNewOrUpdatedNotSpecified();
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The interval is entered in seconds and Sleep takes milliseconds, so 30 becomes
            // 30000.
            int monitorInterval = ctx["Monitor Interval"].AsInt32() * 1000;

            bool monitorNew     = ctx["Monitor New"].AsBoolean();
            bool monitorUpdated = ctx["Monitor Updated"].AsBoolean();

            // Runs outside GetAlarms' try, so a service failure here ends the activity instead of
            // being logged and retried.
            RunTestRequest(monitorNew, monitorUpdated, ctx);

            // The processor needs the same flags as the query so it reads the timestamp the query
            // filtered on.
            _monitorProcessor.MonitorNew     = monitorNew;
            _monitorProcessor.MonitorUpdated = monitorUpdated;

            while (true)
            {
                var start = _monitorProcessor.StartTime;
                System.Threading.Thread.Sleep(monitorInterval);
                var end = _monitorProcessor.EndTime;

                var query = MonitorAlarmsQueryBuilder.Build(start, end, monitorNew, monitorUpdated, ctx);

                var alarms = GetAlarms(query, ctx);

                // An empty result leaves the start time unchanged, so the next window starts at
                // the same point and only its end moves forward.
                if (alarms.Count == 0)
                {
                    continue;
                }

                var newAlarms = _monitorProcessor.ProcessResults(alarms);

                if (newAlarms.Count == 0)
                {
                    continue;
                }

                return new AlarmPublisher(newAlarms, ctx);
            }
        }

        /// <summary>
        /// Service failures while polling are logged and reported, then treated as an empty result
        /// so the loop keeps running.
        /// </summary>
        private ICollection<Alarm> GetAlarms(Query query, IExecuteContext ctx)
        {
            try
            {
                return ctx.Service.GetAlarms(query);
            }
            catch (CiscoPiServiceException ex)
            {
                HandleServiceEx(ctx, ex);
                return new List<Alarm>();
            }
        }

        private static void RunTestRequest(bool monitorNew, bool monitorUpdated, IExecuteContext ctx)
        {
            var start = System.DateTime.UtcNow;
            // A 100 ms window starting now, capped at one result; only whether the call succeeds
            // matters, and its result is discarded.
            var end = start + new System.TimeSpan(0, 0, 0, 0, 100);

            var testQuery = MonitorAlarmsQueryBuilder.Build(start, end, monitorNew, monitorUpdated, ctx);

            testQuery.MaxTotalResults = 1;
            testQuery.FullResultSet = true;
            ctx.Service.GetAlarms(testQuery);
        }
    }
}
