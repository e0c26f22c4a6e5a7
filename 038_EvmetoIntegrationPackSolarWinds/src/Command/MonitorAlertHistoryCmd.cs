/*
 * Polls alert history until new entries appear, then returns them. Each loop pass takes a start
 * time from the processor, sleeps for the configured interval and takes an end time. It then
 * queries for entries whose TimeStamp lies in [start, end). Results pass through the processor,
 * which can drop records, and the first non-empty processed batch is published. The processor
 * field lives as long as the command object, so it is initialised, and the test query run, only on
 * the first execution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evmeto.IntegrationLibrary.SolarWinds;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Exceptions;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class MonitorAlertHistoryCmd : QueryCmd
    {
        /// <summary>
        /// Intervals under 15 seconds fail validation, and 30 is offered as the default.
        /// </summary>
        protected const int MinMonitorInterval = 15;
        protected const int DefaultMonitorInterval = 30;

        /// <summary>
        /// Keeps window times and record state across polls and executions of this instance.
        /// </summary>
        private readonly MonitorAlertHistoryProcessor _processor = new MonitorAlertHistoryProcessor();

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Monitor Interval (seconds)").AsInt32().WithDefaultValue(DefaultMonitorInterval);

            var fields = ctx.GetFields("AlertHistory");
            DesignOrderByInputs(ctx, fields, false);
            DesignOutputsAndFilters(ctx, fields, true);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The input is in seconds and Sleep takes milliseconds; for example, 15 becomes 15000.
            int interval = ctx["Monitor Interval (seconds)"].AsInt32() * 1000;

            var fields = ctx.GetFields("AlertHistory");
            string tables = ctx.GetTables("AlertHistory");
            var timeStampField = FieldInfo.FindField(MonitorAlertHistoryProcessor.TimeStampFieldName, fields);
            var baseQuery = BuildQuery(ctx, fields, tables);

            // Initialize must run before RunTestQuery, because the test reads window times from
            // the processor.
            if (!_processor.Initialized)
            {
                _processor.Initialize(fields);
                // This query is not wrapped like GetRecords, so early failures propagate and stop
                // the activity.
                RunTestQuery(ctx, baseQuery, timeStampField);
            }

            // Only a non-empty processed batch or an exception from outside GetRecords leaves this
            // loop.
            while (true)
            {
                // The window bounds are taken from the processor on either side of the sleep.
                var startTime = _processor.StartTime;
                Thread.Sleep(interval);
                var endTime = _processor.EndTime;

                var query = BuildMonitorQuery(baseQuery, timeStampField, startTime, endTime);

                var records = GetRecords(ctx, query);
                if (records.Count > 0)
                {
                    // The processor may filter out everything fetched, and then another interval
                    // is polled.
                    var processedRecords = _processor.ProcessResults(records);
                    if (processedRecords.Count > 0)
                    {
                        return new RecordPublisher(processedRecords, fields);
                    }
                }
            }
        }

        private IList<IDictionary<string, object>> GetRecords(IExecuteContext ctx, Query query)
        {
            try
            {
                return ctx.Service.Query((string)query).ToList();
            }
            catch (SolarWindsServiceException e)
            {
                // Name is inherited and prefixes the logged and reported problem text.
                string problem = Name + " failure";

                // Log the error, but don't fail the activity
                ctx.Logger.LogError($"{problem}: {e.Message}.");
                ctx.Logger.ReportError(problem, e.Message);

                // Returning an empty list lets polling continue after a service error.
                return new List<IDictionary<string, object>>();
            }
        }

        private void RunTestQuery(IExecuteContext ctx, Query baseQuery, FieldInfo timeStampField)
        {
            // Do a query to catch early failures
            var startTime = _processor.StartTime;
            // Sleeping one second keeps the test window from being zero-length.
            Thread.Sleep(1000);
            var endTime = _processor.EndTime;

            var query = BuildMonitorQuery(baseQuery, timeStampField, startTime, endTime);
            ctx.Service.Query((string)query);

            // Discard the results
        }

        /// <summary>
        /// Produces a fresh Query from the base query for each poll and adds the two TimeStamp
        /// bounds to it.
        /// </summary>
        private static Query BuildMonitorQuery(Query baseQuery, FieldInfo timeStampField, DateTime startTime, DateTime endTime)
        {
            var query = new Query(baseQuery);

            // The lower bound is inclusive and the upper bound exclusive, giving a half-open
            // window.
            query.Filters.Add(new Filter(timeStampField, ">=", startTime));
            query.Filters.Add(new Filter(timeStampField, "<", endTime));

            return query;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateMonitorInterval(ctx);
        }

        private void ValidateMonitorInterval(IExecuteContext ctx)
        {
            ValidateRequiredInput("Monitor Interval (seconds)", ctx);
            ValidateMinValue("Monitor Interval (seconds)", ctx, MinMonitorInterval);
        }

        /// <summary>
        /// The field must be both of type DateTime and named exactly TimeStampFieldName.
        /// </summary>
        protected override bool IsMonitorDateTimeField(FieldInfo field)
        {
            // F735048 - only offer up this type of filter on the TimeStamp field
            return field.Type == "DateTime" && field.Name == MonitorAlertHistoryProcessor.TimeStampFieldName;
        }
    }
}
