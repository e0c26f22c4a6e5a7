/*
 * Polls the alert service in a loop until new alerts appear, then returns them through an
 * AlertPublisher. A MonitorAlertProcessor held on the command keeps the time window's start and
 * the alerts already seen, so repeats are filtered out. On the first run, the processor's alert
 * type list is loaded and a small test query is sent. Errors there escape, while errors in the
 * polling loop are only logged. Each poll builds a query from the user's filters, adds a Start
 * Time UTC range running from the processor's start time to now, and passes non-empty results
 * through the processor.
 */
using Evmeto.Common.Integration.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command.Query;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class MonitorAlertCmd : ActivityCmdBase
    {
        /// <summary>
        /// Its state outlives a single DoExecute call on the same instance, so a later call resumes
        /// from the start time and seen list left by the previous one.
        /// </summary>
        private readonly MonitorAlertProcessor _processor = new MonitorAlertProcessor();

        /// <summary>
        /// Enforced by ValidateMonitorInterval. The 30-second default on the design input must stay
        /// at or above it.
        /// </summary>
        protected const int MinMonitorInterval = 15;
        protected const int DefaultMonitorInterval = 30;

        protected override void DoDesign(IDesignContext ctx)
        {
            // The type list only feeds the name lists used for the Type and Subtype list browsers
            // at design time.
            var alertTypes = ctx.Service.GetAlertTypes(false);
            var alertTypeNames = GetAlertTypeNames(alertTypes);
            var alertSubtypeNames = GetAlertSubtypeNames(alertTypes);
            ctx.DesignInput("Monitor Interval (sec)").AsInt32().WithDefaultValue(DefaultMonitorInterval);
            ctx.DesignCorrelatedOutputs(typeof(Alert));
            ctx.DesignOutput("Alert Count").AsNumber();
            ctx.DesignFilter("Cancel Time UTC").AsDateTime(Relation.After | Relation.Before);
            ctx.DesignFilter("Update Time UTC").AsDateTime(Relation.After | Relation.Before);
            ctx.DesignFilter("Type").AsString().WithListBrowser(alertTypeNames);
            ctx.DesignFilter("Subtype").AsString().WithListBrowser(alertSubtypeNames);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var interval = ctx["Monitor Interval (sec)"].AsInt32();
            // The delegate defers reading AlertTypes until the first Build. That Build happens
            // after Initialize below, so it sees the loaded types rather than the empty default
            // list.
            var queryBuilder = new AlertQueryBuilder(ctx.ActivityFilters, () => _processor.AlertTypes);

            IList<VropsAlert> results;

            // Start up- query initial alert types and make a test query so we can fail if there's an error
            if (!_processor.Initialized)
            {
                // RunTestQuery is not wrapped in a try block, so bad filters or service errors
                // abort the activity here instead of being swallowed by the loop's handler.
                _processor.Initialize(ctx.Service.GetAlertTypes(false));                
                RunTestQuery(ctx, queryBuilder);
            }

            while (true)
            {
                // The first read fixes the start time to the current UTC time. After new alerts
                // are processed, it moves to the newest alert's start time. With no new alerts it
                // stays put, so the window keeps widening.
                DateTimeOffset startTime = _processor.StartTime;

                // Wait
                Thread.Sleep(TimeSpan.FromSeconds(interval));

                // Read after the sleep, so with a 30-second interval the first window is roughly
                // [T0, T0+30s].
                DateTimeOffset endTime = _processor.EndTime;

                // run query
                AlertQuery query = BuildMonitorQuery(queryBuilder, startTime, endTime);

                // Failures come back as an empty list, so the loop simply polls again.
                results = QueryAlerts(ctx, query);

                if (results.Count > 0)
                {
                    var filteredRecords = _processor.ProcessResults(results);

                    if (filteredRecords.Count > 0)
                    {
                        // Returning is the only way out of the loop short of an exception.
                        return new AlertPublisher(filteredRecords.ToList(), _processor.AlertTypes);
                    }
                }
            }
            
        }

        private static IList<VropsAlert> QueryAlerts(IExecuteContext ctx, AlertQuery monitorQuery)
        {
            try
            {
                return ctx.Service.QueryAlerts(monitorQuery);
            }
            catch (VropsServiceException ex)
            {
                return HandleQueryAlertsException(ctx, ex);
            }
            catch (Exception ex)
            {
                return HandleQueryAlertsException(ctx, ex);
            }
        }

        /// <summary>
        /// Always returns an empty list. If logging the detailed message throws, a fixed shorter
        /// message is tried, and a failure there is swallowed too.
        /// </summary>
        private static IList<VropsAlert> HandleQueryAlertsException(IExecuteContext ctx, Exception ex)
        {
            try
            {
                const string errorLabel = "MonitorAlertCmd.QueryAlerts failure";
                const string messageTemplate = errorLabel + ": {0}.";

                ctx.Logger.LogError(messageTemplate, ex.Message);
                ctx.Logger.ReportError(errorLabel, messageTemplate, ex.Message);
            }
            catch (Exception)
            {
                try
                {
                    const string errorLabel = "HandleQueryAlertsException failure";

                    ctx.Logger.LogError(errorLabel);
                    ctx.Logger.ReportError(errorLabel, errorLabel);
                }
                catch (Exception)
                {
                    // Handling exception with log errors in case of errors with the logging system                    
                }
            }

            return new List<VropsAlert>();
        }

        /// <summary>
        /// Reading StartTime here also fixes the start of the first polling window. The query
        /// covers one second and at most 5 results, and its return value is ignored.
        /// </summary>
        private void RunTestQuery(IExecuteContext ctx, AlertQueryBuilder queryBuilder)
        {
            // time 0
            var startTime = _processor.StartTime;

            // time 1
            var endTime = _processor.StartTime + TimeSpan.FromSeconds(1);

            var query = BuildMonitorQuery(queryBuilder, startTime, endTime);

            var pageInfo = new PageRequestInfo()
            {
                Limit = 5,
                PageSize = 5
            };

            // just call it since it contains all the processing and error handling that we need, we'll ignore the results
            ctx.Service.QueryAlerts(query, pageInfo);            
        }

        /// <summary>
        /// Each call gets a fresh query from Build and then adds the Start Time UTC range onto it.
        /// </summary>
        private static AlertQuery BuildMonitorQuery(AlertQueryBuilder queryBuilder, DateTimeOffset startTime, DateTimeOffset endTime)
        {
            var query = queryBuilder.Build();
            queryBuilder.AddDateTimeFilterRange(query, "Start Time UTC", startTime, endTime);

            return query;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateMonitorInterval(ctx);
        }
        /// <summary>
        /// The interval must be present and at least MinMonitorInterval (15) seconds.
        /// </summary>
        private void ValidateMonitorInterval(IExecuteContext ctx)
        {
            ValidateRequiredInput("Monitor Interval (sec)", ctx);
            ValidateMinValue("Monitor Interval (sec)", MinMonitorInterval, ctx);
        }
    }
}
