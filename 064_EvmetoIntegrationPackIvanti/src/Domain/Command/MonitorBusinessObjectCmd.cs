/*
 * Provides the activity that polls Ivanti for business objects created or updated since the last
 * pass and finishes once it finds any it has not reported before. Execution builds one query from
 * the inputs and then repeats the same steps: sleep for the monitor interval, set a time window on
 * the creation or modification timestamp, fetch matching records and pass them to a
 * MonitorBusinessObjectProcessor. The processor drops excluded or already seen records and moves
 * its start time forward. The processor is a field initialised once, so its start time and seen
 * records carry over between executions of the same command instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner;
using Evmeto.IntegrationPack.Ivanti.Publisher;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    /// <summary>
    /// Command to monitor business object.
    /// </summary>
    public class MonitorBusinessObjectCmd : ActivityCmdBase
    {
        /// <summary>
        /// Lowest interval in seconds that Validate accepts.
        /// </summary>
        protected const int MinMonitorInterval = 15;

        public MonitorBusinessObjectCmd()
        {
        }
        protected override void DoDesign(IDesignContext ctx)
        {
            var boList = ctx.IvantiMetadata.BusinessObjectsConcrete.Where(bo => bo.CanMonitor).Select(bo => bo.DisplayName).ToList();
            ctx.DesignInput("Business Object Type")
                .AsString()
                .WithListBrowser(boList)
                .WithRedesign();

            if (!ctx.ContainsInput("Business Object Type"))
                return;

            var boDisplayName = ctx["Business Object Type"].AsString();
            if (boDisplayName.IsNullOrEmpty())
                return;

            var businessObject = ctx.IvantiMetadata.GetBusinessObject(boDisplayName);
            new MonitorBusinessObjectDesigner(ctx, businessObject).Design();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Get business object
            var boDisplayName = ctx["Business Object Type"].AsString();
            var businessObject = ctx.IvantiMetadata.GetBusinessObject(boDisplayName);
            // The input is in seconds and Thread.Sleep takes milliseconds, e.g. 15 becomes 15000.
            var interval = ctx["Monitor Interval (seconds)"].AsInt32() * 1000;

            var monitorNew = ctx["Monitor New"].AsBoolean();
            var monitorUpdated = ctx["Monitor Updated"].AsBoolean();

            // Optional and 0 by default; with 0 and only updates monitored, records whose
            // modification time is not later than their creation time are excluded as creations.
            var createTolerance = ctx.ContainsInput("Create Tolerance (seconds)") ? ctx["Create Tolerance (seconds)"].AsInt32() : 0;

            // The same GetInfo is used on every pass; AddMonitorFilters updates its time filters
            // in place rather than adding new ones each time.
            var info = BuildGetInfo(ctx, businessObject);

            // Only the first execution on this instance initialises the processor and runs the
            // priming query; later executions keep the earlier start time and seen records.
            if (!_processor.Initialized)
            {
                // Initialize the core monitoring processor
                _processor.Initialize(businessObject, monitorNew, monitorUpdated, createTolerance);

                // Run one pass on startup for initial set of objects.
                RunInitialGet(ctx, businessObject, info, monitorNew, monitorUpdated);
            }

            GetObjectsResponse resp;
            List<SortedDictionary<string, object>> results;
            ICollection<SortedDictionary<string, object>> newObjects;

            // Run the main monitoring loop
            while (true)
            {
                // Read before sleeping, so the window starts at the processor's marker: the moment
                // StartTime was first read, or the latest record time set by a previous
                // ProcessResults.
                var startTime = _processor.StartTime;

                Thread.Sleep(interval);

                // Read after sleeping, so the window covers the whole interval, e.g. a 15 s
                // interval starting at T queries records stamped after T and before about T+15 s.
                var endTime = _processor.EndTime;

                AddMonitorFilters(ctx, businessObject, info.Filters, startTime, endTime, monitorNew, monitorUpdated);

                resp = GetRecords(ctx, info);
                results = resp.Records;

                // An empty result, including one from a failed query, skips the processor, so the
                // start time stays put and the next window also covers this one.
                if (results.Count == 0)
                    continue;

                newObjects = _processor.ProcessResults(results);

                // Records the processor excluded or had already seen leave newObjects empty; the
                // loop exits only here.
                if (newObjects.Count != 0)
                    break;
            }

            // resp belongs to the last pass, so the published count is that response's Count, not
            // the number of new objects.
            return new GetObjectPublisher(businessObject, newObjects, resp.Count);
        }

        private GetObjectsResponse GetRecords(IExecuteContext ctx, GetInfo info)
        {
            // Service errors are logged and reported instead of thrown, and the empty response
            // lets the monitoring loop keep polling.
            try
            {
                return ctx.Service.GetObjectsRaw(info);
            }
            catch (IvantiServiceException ivex)
            {
                var prefix = Name + " failure";
                ctx.Logger.LogError(prefix + ": " + ivex.Message + ".");
                ctx.Logger.ReportError(prefix, ivex.Message);
                return new GetObjectsResponse { Count = 0, Records = new List<SortedDictionary<string, object>>() };
            }
        }

        /// <summary>
        /// Reading StartTime here fixes the marker on first access; the query then runs over a
        /// window ending about a second later, and its result is discarded without reaching the
        /// processor. A service exception here is not caught, unlike in GetRecords.
        /// </summary>
        private void RunInitialGet(IExecuteContext ctx, BusinessObject bo, GetInfo info, bool monitorNew, bool monitorUpdated)
        {
            var startTime = _processor.StartTime;

            // Sleep briefly to get an end time a little in the future
            Thread.Sleep(1000);

            var endTime = _processor.EndTime;

            AddMonitorFilters(ctx, bo, info.Filters, startTime, endTime, monitorNew, monitorUpdated);

            // Don't care about results, just run this once to set the initial marker
            ctx.Service.GetObjectsRaw(info);
        }

        /// <summary>
        /// Looks up this field's greater-than and less-than filters and creates each one that is
        /// missing, so repeated calls on the same list keep two filters instead of growing it; an
        /// existing Gt or Lt filter on that field has its value replaced.
        /// </summary>
        private void AddMonitorFilters(IExecuteContext ctx, BusinessObject bo, IList<IvantiFilter> filters, DateTimeOffset startTime, DateTimeOffset endTime, bool monitorNew, bool monitorUpdated)
        {
            var timeStampField = GetTimestampFilterField(bo, monitorNew, monitorUpdated);

            var startTimeFilter = filters.FirstOrDefault(f => f.Field.Name.Equals(timeStampField.Name, StringComparison.Ordinal) &&
                                                              f.Op == IvantiFilter.Operator.Gt);

            var endTimeFilter = filters.FirstOrDefault(f => f.Field.Name.Equals(timeStampField.Name, StringComparison.Ordinal) &&
                                                            f.Op == IvantiFilter.Operator.Lt);

            if (startTimeFilter == null)
            {
                startTimeFilter = new IvantiFilter(timeStampField) { Op = IvantiFilter.Operator.Gt };
                filters.Add(startTimeFilter);
            }

            if (endTimeFilter == null)
            {
                endTimeFilter = new IvantiFilter(timeStampField) { Op = IvantiFilter.Operator.Lt };
                filters.Add(endTimeFilter);
            }

            var valueMapper = new IvantiFilterValueMapper(ctx.IvantiMetadata);
            startTimeFilter.Value = valueMapper.ToIvantiValue(timeStampField, startTime);
            endTimeFilter.Value = valueMapper.ToIvantiValue(timeStampField, endTime);
        }

        /// <summary>
        /// Updated monitoring takes precedence, so with both flags set the window is on
        /// LastModDateTime; the exception matches Validate's check for neither flag set.
        /// </summary>
        private static Field GetTimestampFilterField(BusinessObject bo, bool monitorNew, bool monitorUpdated)
        {
            if (monitorUpdated)
                return bo.GetField("LastModDateTime");
            if (monitorNew)
                return bo.GetField("CreatedDateTime");

            throw ExceptionFactory.MonitorScopeRequired();
        }


        /// <summary>
        /// Holds the monitoring state for as long as this command instance lives.
        /// </summary>
        private readonly MonitorBusinessObjectProcessor _processor = new MonitorBusinessObjectProcessor();
        private static GetInfo BuildGetInfo(IExecuteContext ctx, BusinessObject businessObject)
        {
            // Validate requires Limit and passes 100 to ValidateMaxValue for it.
            var info = new GetInfo(businessObject.NamePlural)
            {
                Limit = ctx["Limit"].AsInt32(),
            };

            if (ctx.ContainsInput("Skip"))
            {
                info.Skip = ctx["Skip"].AsInt32();
            }

            if (ctx.ContainsInput("Order By"))
            {
                var fieldName = ctx["Order By"].AsString();
                // The chosen field is resolved through the business object, and the query orders
                // by its Name.
                info.OrderBy = businessObject.GetField(fieldName).Name;

                // Descending is only read when Order By is present.
                if (ctx.ContainsInput("Descending"))
                {
                    info.Descending = ctx["Descending"].AsBoolean();
                }
            }

            info.Filters = FilterBuilder.Build(ctx, businessObject);

            return info;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Business Object Type", "Monitor Business Object", ctx);
            ValidateRequiredInput("Limit", "Monitor Business Object", ctx);
            ValidateMaxValue("Limit", ctx, 100);
            ValidateRequiredInput("Monitor New", "Monitor Business Object", ctx);
            ValidateRequiredInput("Monitor Updated", "Monitor Business Object", ctx);
            ValidateRequiredInput("Monitor Interval (seconds)", "Monitor Business Object", ctx);
            ValidateMinValue("Monitor Interval (seconds)", ctx, MinMonitorInterval);

            // if neither are set, the monitor would never report anything
            var monitorNew = ctx["Monitor New"].AsBoolean();
            var monitorUpdated = ctx["Monitor Updated"].AsBoolean();
            // Rejected here so execution never reaches GetTimestampFilterField without a flag set.
            if (!monitorNew && !monitorUpdated)
                throw ExceptionFactory.MonitorScopeRequired();


            if (ctx.ContainsInput("Create Tolerance (seconds)"))
            {
                var createTolerance = ctx["Create Tolerance (seconds)"].AsInt32();

                var interval = ctx["Monitor Interval (seconds)"].AsInt32();
                // Tolerance must stay below the interval, e.g. a 30 s interval allows at most 29
                // s.
                if (createTolerance >= interval)
                    throw ExceptionFactory.MaxCreateTolerance();
            }

        }
    }
}
