/*
 * Polls active alerts until new ones appear, then returns them. Execution builds a base query from
 * the user's inputs and then loops. Each pass reads a start time from the processor, sleeps for
 * the interval and reads an end time. It then queries for alerts whose TriggeredDateTime lies in
 * [start, end). Fetched records go through the processor, and the first non-empty processed batch
 * is published. The processor is an instance field, so its state lasts across executions of the
 * same command object, and initialisation plus the test query happen only once.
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
    public class MonitorAlertCmd : QueryCmd
    {
        /// <summary>
        /// Validate rejects intervals below 15 seconds, and the designer pre-fills 30.
        /// </summary>
        protected const int MinMonitorInterval = 15;
        protected const int DefaultMonitorInterval = 30;

        /// <summary>
        /// Holds the window times and the record processing that persist between polls.
        /// </summary>
        private readonly MonitorAlertProcessor _processor = new MonitorAlertProcessor();

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Monitor Interval (seconds)").AsInt32().WithDefaultValue(DefaultMonitorInterval);

            var fields = ctx.GetFields("AlertActive");
            DesignOrderByInputs(ctx, fields, false);
            DesignOutputsAndFilters(ctx, fields, true);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Seconds become milliseconds for Thread.Sleep; for example, an input of 30 sleeps
            // 30000 ms per poll.
            int interval = ctx["Monitor Interval (seconds)"].AsInt32() * 1000;

            var fields = ctx.GetFields("AlertActive");
            string tables = ctx.GetTables("AlertActive");
            var dateTimeField = FieldInfo.FindField(MonitorAlertProcessor.TriggeredDateTimeFieldName, fields);
            var baseQuery = BuildQuery(ctx, fields, tables);

            // On the first execution the processor gets the field list before the test query reads
            // its times.
            if (!_processor.Initialized)
            {
                _processor.Initialize(fields);
                // The test query runs outside GetRecords, so a bad query or unreachable service
                // fails the activity immediately instead of being logged and retried.
                RunTestQuery(ctx, baseQuery, dateTimeField);
            }

            // The loop ends only by returning a publisher or by an exception raised outside
            // GetRecords.
            while (true)
            {
                // Both window bounds come from the processor, read before and after the sleep, not
                // from a local clock.
                var startTime = _processor.StartTime;
                Thread.Sleep(interval);
                var endTime = _processor.EndTime;

                var query = BuildMonitorQuery(baseQuery, dateTimeField, startTime, endTime);

                var records = GetRecords(ctx, query);
                if (records.Count > 0)
                {
                    // Processing can drop every fetched record, in which case polling continues
                    // rather than publishing an empty batch.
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
                // Name comes from the base command and labels the logged and reported error.
                string problem = Name + " failure";
                
                // Log the error, but don't fail the activity
                ctx.Logger.LogError($"{problem}: {e.Message}.");
                ctx.Logger.ReportError(problem, e.Message);

                // An empty list makes the loop treat a failed poll like a quiet interval.
                return new List<IDictionary<string, object>>();
            }
        }

        private void RunTestQuery(IExecuteContext ctx, Query baseQuery, FieldInfo dateTimeField)
        {
            // Do a query to catch early failures
            var startTime = _processor.StartTime;
            // The one-second pause gives the test window a non-zero width.
            Thread.Sleep(1000);
            var endTime = _processor.EndTime;

            var query = BuildMonitorQuery(baseQuery, dateTimeField, startTime, endTime);
            ctx.Service.Query((string)query);
            
            // Discard the results
        }

        private static Query BuildMonitorQuery(Query baseQuery, FieldInfo dateTimeField, DateTime startTime, DateTime endTime)
        {
            // Each poll builds a new Query from baseQuery and adds its two time filters to it.
            var query = new Query(baseQuery);

            // The window is half-open: a record exactly at endTime is not included in this window.
            query.Filters.Add(new Filter(dateTimeField, ">=", startTime));
            query.Filters.Add(new Filter(dateTimeField, "<", endTime));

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
        /// Both the DateTime type and the exact qualified name must match.
        /// </summary>
        protected override bool IsMonitorDateTimeField(FieldInfo field)
        {
            // F735048 - only offer up this type of filter on the TriggeredDateTime field
            return field.Type == "DateTime" && field.Name == MonitorAlertProcessor.TriggeredDateTimeFieldName;
        }
    }
}
