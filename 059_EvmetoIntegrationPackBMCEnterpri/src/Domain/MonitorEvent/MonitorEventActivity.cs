/*
 * Polls a cell for events of one class that are new or changed since the last run, then publishes
 * them. MonitorEventInputs and MonitorEventDesignContext gather the cell names, timeouts, flags
 * and interval. MonitorEventExecutionContext sleeps for the interval and queries the primary cell;
 * on a WebServiceException it reports the error and retries the backup cell after the retry delay.
 * It repeats until a query returns at least one event not already in EventsCache. StartTime and
 * EventsCache carry state between runs: on success the cache is replaced by the found events, and
 * StartTime moves to their latest modification time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.UpdateEvent;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Helpers;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.MonitorEvent
{
    public class MonitorEventInputs : ActivityInputs
    {
        /// <summary>
        /// Numbers and flags become invariant-culture strings so execution can parse them back the
        /// same way; true becomes "True", which Boolean.Parse accepts.
        /// </summary>
        public MonitorEventInputs(string cellName, string backupCellName, int retryDelay, string eventClass,
            int queryTimeout, bool monitorNewEvents, bool monitorUpdatedEvents, int monitorInterval)
        {
            SetInput("Primary Cell Name", cellName);
            SetInput("Backup Cell Name", backupCellName);
            SetInput("Retry Delay (seconds)",
                retryDelay.ToString(CultureInfo.InvariantCulture));
            SetInput("Event Class", eventClass);
            SetInput("Query Timeout (seconds)",
                queryTimeout.ToString(CultureInfo.InvariantCulture));
            SetInput("Monitor New Events", monitorNewEvents.ToString(CultureInfo.InvariantCulture));
            SetInput("Monitor Updated Events",
                monitorUpdatedEvents.ToString(CultureInfo.InvariantCulture));
            SetInput("Monitor Interval (seconds)", monitorInterval.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Checks six of the eight names stored by the constructor; the backup cell name and the
        /// retry delay are not among them.
        /// </summary>
        public override void Validate()
        {
            ValidateRequiredOrConfigInput("Primary Cell Name");
            ValidateRequiredOrConfigInput("Event Class");
            ValidateRequiredOrConfigInput("Query Timeout (seconds)");
            ValidateRequiredOrConfigInput("Monitor New Events");
            ValidateRequiredOrConfigInput("Monitor Updated Events");
            ValidateRequiredOrConfigInput("Monitor Interval (seconds)");
        }
    }

    public class MonitorEventDesignContext : DesignContextForActivityWithFilters
    {
        /// <summary>
        /// Seconds offered as the designer default for the monitor interval.
        /// </summary>
        private const int DefaultMonitorInterval = 10;
        public MonitorEventDesignContext(WebServiceConfig config) : base(config)
        {
        }

        public MonitorEventDesignContext(IImpactManagerService impactManagerService) : base(impactManagerService)
        {
        }

        protected override void DesignRequiredProperties(string cellName, IActivityDesigner designer)
        {
            designer.AddInput("Event Class")
                .WithListBrowser(GetEventClasses(cellName))
                .WithDefaultValue("EVENT")
                .WithRedesign();
            designer.AddOutput("Event Class");
        }

        /// <summary>
        /// Once a class is chosen, adds both monitor flags as boolean inputs defaulting to true and
        /// the interval. It also adds outputs for the class name, event count and execution cell.
        /// </summary>
        protected override void RedesignRequiredProperties(string cellName, string eventClass,
            IActivityDesigner designer)
        {
            designer.AddInput("Event Class")
                .WithListBrowser(GetEventClasses(cellName))
                .WithDefaultValue(eventClass)
                .WithRedesign();
            designer.AddOutput("Event Class");
            designer.AddInput("Monitor New Events")
                .WithBooleanBrowser()
                .WithDefaultValue(true);
            designer.AddOutput("Monitor New Events");
            designer.AddInput("Monitor Updated Events")
                .WithBooleanBrowser()
                .WithDefaultValue(true);
            designer.AddOutput("Monitor Updated Events");
            designer.AddInput("Monitor Interval (seconds)").WithDefaultValue(DefaultMonitorInterval);
            designer.AddOutput("Monitor Interval (seconds)");
            designer.AddOutput("ClassName");
            designer.AddOutput("Event Count");
            designer.AddOutput("Execution Cell Name");
        }
    }

    public class MonitorEventExecutionContext : BemExecutionContext
    {
        /// <summary>
        /// Set by either failure handler and read at the start of the next query, which resets the
        /// service once and clears the flag.
        /// </summary>
        private bool _resetImpactManagerService;
        private readonly IFilterCollection _filters;
        private readonly DataPublisher _publisher;

        public MonitorEventExecutionContext(WebServiceConfig config, IActivityLogger activityLogger,
            IFilterCollection filters, DataPublisher publisher)
            : base(config, activityLogger)
        {
            _filters = filters;
            _publisher = publisher;
        }

        public MonitorEventExecutionContext(IImpactManagerService impactManagerService, IActivityLogger activityLogger,
            IFilterCollection filters, DataPublisher publisher)
            : base(impactManagerService, activityLogger)
        {
            _filters = filters;
            _publisher = publisher;
        }

        /// <summary>
        /// Lower bound of the query window, sent as a Unix timestamp. After each successful monitor
        /// it moves to the newest modification time among the returned events.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Events returned by the last successful monitor; later queries drop any event matching
        /// one of these by update id and modification time. It must be non-null before
        /// ExecuteActivity runs, because it is cleared and searched without a null check.
        /// </summary>
        public List<BemEvent> EventsCache { get; set; }

        protected override void ExecuteActivity(IActivityInputs requiredInputs, IActivityInputs optionalInputs)
        {
            var primaryCellName = requiredInputs.GetInput("Primary Cell Name");
            var backupCellName = requiredInputs.GetInput("Backup Cell Name");
            var retryDelay =
                Int32.Parse(requiredInputs.GetInput("Retry Delay (seconds)"),
                    CultureInfo.InvariantCulture.NumberFormat);
            var eventClass = requiredInputs.GetInput("Event Class");
            var monitorNew = Boolean.Parse(requiredInputs.GetInput("Monitor New Events"));
            var monitorUpdated = Boolean.Parse(requiredInputs.GetInput("Monitor Updated Events"));
            var queryTimeout =
                Int32.Parse(requiredInputs.GetInput("Query Timeout (seconds)"),
                    CultureInfo.InvariantCulture.NumberFormat);
            // A value of "10" gives a TimeSpan of ten seconds.
            var monitorInterval =
                new TimeSpan(0, 0, Int32.Parse(requiredInputs.GetInput("Monitor Interval (seconds)")));

            var result = MonitorEvent(primaryCellName, backupCellName, eventClass, monitorNew, monitorUpdated,
                queryTimeout, monitorInterval, retryDelay);

            Publish(requiredInputs, result);
        }

        /// <summary>
        /// Each pass sleeps first and only then takes the current UTC time as the window end, so
        /// even the first query waits one interval. Any result whose Events is null or empty sends
        /// the loop round again. The method therefore returns only with at least one event.
        /// </summary>
        private QueryResult MonitorEvent(string primaryCellName, string backupCellName, string eventClass,
            bool monitorNew, bool monitorUpdated, int queryTimeout, TimeSpan monitorInterval, int retryDelay)
        {
            DateTime endTime;
            QueryResult queryResult;
            do
            {
                Thread.Sleep(monitorInterval);
                endTime = DateTime.UtcNow;
                queryResult = TryQueryEvents(primaryCellName, backupCellName, eventClass, monitorNew, monitorUpdated,
                    queryTimeout, endTime, retryDelay);

                //no additional events found, query again
            } while (queryResult.Events == null || queryResult.Events.Count == 0);

            //cache events so that when we query next time we can exclude these events, in case the
            //backup cell is ahead of the primary cell
            EventsCache.Clear();
            // The cache is replaced, not merged, so only the latest batch is excluded from later
            // queries.
            EventsCache.AddRange(queryResult.Events);

            // The next window starts at the newest modification time of this batch. Events of this
            // batch that still fall inside it are then dropped by the cache check.
            StartTime = GetLastModified(queryResult.Events);

            return queryResult;
        }

        /// <summary>
        /// Returns the largest DateModification; for values 100, 250 and 180 it returns the
        /// DateTime for 250. An empty sequence would leave 0, but MonitorEvent calls this only with
        /// a non-empty list.
        /// </summary>
        private static DateTime GetLastModified(IEnumerable<BemEvent> events)
        {
            long lastModifiedTimestamp = 0;
            foreach (var ev in events)
            {
                if (lastModifiedTimestamp < ev.DateModification)
                {
                    lastModifiedTimestamp = ev.DateModification;
                }
            }

            return UnixTimestamp.ToDateTime(lastModifiedTimestamp);
        }

        /// <summary>
        /// Tries the primary cell first and catches only WebServiceException. On that error it
        /// reports, marks the service for reset, and then returns a null result for the primary
        /// cell if the backup name is null or empty. Otherwise it queries the backup.
        /// </summary>
        private QueryResult TryQueryEvents(string primaryCellName, string backupCellName, string eventClass,
            bool monitorNew, bool monitorUpdated, int queryTimeout, DateTime endTime, int retryDelay)
        {
            try
            {
                return QueryEvents(primaryCellName, eventClass, monitorNew, monitorUpdated, queryTimeout, endTime);
            }
            catch (WebServiceException ex)
            {
                HandleTryQueryEventsEx(primaryCellName, backupCellName, ex);

                return string.IsNullOrEmpty(backupCellName)
                    ? QueryResult.Null(primaryCellName)
                    : RetryQueryEvents(backupCellName, eventClass, monitorNew, monitorUpdated, queryTimeout, endTime, retryDelay);
            }
        }

        /// <summary>
        /// Sleeps retryDelay seconds before the backup query, so 5 waits 5000 ms. A further
        /// WebServiceException is reported and replaced by a null result for the backup cell.
        /// </summary>
        private QueryResult RetryQueryEvents(string backupCellName, string eventClass, bool monitorNew,
            bool monitorUpdated, int queryTimeout, DateTime endTime, int retryDelay)
        {
            Thread.Sleep(retryDelay * 1000);
            try
            {
                return QueryEvents(backupCellName, eventClass, monitorNew, monitorUpdated, queryTimeout, endTime);
            }
                // catch and swallow exception so that the next monitor doesn't start until after interval
            catch (WebServiceException ex)
            {
                HandleRetryQueryEventsEx(backupCellName, ex);
                return QueryResult.Null(backupCellName);
            }
        }

        /// <summary>
        /// Builds the time window and the filters, runs the query with the given timeout, then
        /// removes cached events. Slot definitions for the cell and class travel with the events to
        /// PublishResults.
        /// </summary>
        private QueryResult QueryEvents(string cellName, string eventClass, bool monitorNew, bool monitorUpdated,
            int queryTimeout, DateTime endTime)
        {
            // A reset requested by an earlier failure happens before any lookup or query in this
            // call.
            if (_resetImpactManagerService)
            {
                ResetImpactManagerService();
                _resetImpactManagerService = false;
            }

            var monitorCriteria = BuildMonitorCriteria(StartTime, endTime, monitorNew, monitorUpdated, cellName);

            var builder = CreateQueryBuilder(monitorCriteria, eventClass, cellName);
            var events = ImpactManagerService.QueryEvents(cellName, builder.BuildQuery(), queryTimeout).ToList();

            //exclude events already queried
            events.RemoveAll(IsCachedEvent);

            return new QueryResult(cellName, events, GetSlotDefinitions(cellName, eventClass));
        }

        /// <summary>
        /// An event counts as seen only when both update id and modification time match. A later
        /// change to the same event, carrying a new time, is kept.
        /// </summary>
        private bool IsCachedEvent(BemEvent ev)
        {
            return EventsCache.Any(x => x.EventUpdateId == ev.EventUpdateId && x.DateModification == ev.DateModification);
        }

        /// <summary>
        /// Each configured filter becomes a criterion typed by that slot's value type on this cell.
        /// The time-window criterion is added last, after all filters.
        /// </summary>
        private QueryBuilder CreateQueryBuilder(Criteria monitorCriteria, string eventClass, string cellName)
        {
            var builder = new QueryBuilder(eventClass);
            foreach (var filter in _filters)
            {
                var criteriaValueType = GetCriteriaValueType(cellName, filter, eventClass);
                var criteria = FilterCriteriaFactory.CreateFromQikCriteria(filter, criteriaValueType);

                builder.Add(criteria);
            }

            builder.Add(monitorCriteria);
            return builder;
        }

        /// <summary>
        /// Slot types for the reception and modification dates are looked up on CORE_EVENT only for
        /// the flags that are set; a cleared flag gets "Integer". Both bounds are passed as Unix
        /// timestamps.
        /// </summary>
        private Criteria BuildMonitorCriteria(DateTime startTime, DateTime endTime, bool monitorNew,
            bool monitorUpdated, string cellName)
        {
            var timestampValueType = monitorNew
                ? GetSlotType(cellName, "CORE_EVENT", "date_reception")
                : "Integer";

            var modifyDatestampValueType = monitorUpdated
                ? GetSlotType(cellName, "CORE_EVENT", "mc_date_modification")
                : "Integer";

            return Criteria.MakeMonitorCriteria(UnixTimestamp.FromDateTime(startTime), UnixTimestamp.FromDateTime(endTime), monitorNew, monitorUpdated,
                timestampValueType, modifyDatestampValueType);
        }

        /// <summary>
        /// Marking the reset here means the next QueryEvents call, which may be the backup retry,
        /// starts with a reset service.
        /// </summary>
        private void HandleTryQueryEventsEx(string primaryCellName, string backupCellName, Exception ex)
        {
            ReportPrimaryCellEx(ex, primaryCellName, backupCellName);
            _resetImpactManagerService = true;
        }

        private void HandleRetryQueryEventsEx(string backupCellName, Exception ex)
        {
            ReportBackupCellEx(ex, backupCellName);
            _resetImpactManagerService = true;
        }

        /// <summary>
        /// With no backup cell, the failure is logged and reported as an error; with one, it is a
        /// warning naming the backup, since a retry follows. For example: "MonitorEvent error for
        /// primary cell A: WebServiceException." The exception message goes along as detail.
        /// </summary>
        private void ReportPrimaryCellEx(Exception ex, string primaryCellName, string backupCellName)
        {
            if (string.IsNullOrEmpty(backupCellName))
            {
                var errorMsg =
                    string.Format(CultureInfo.InvariantCulture,
                        "MonitorEvent error for primary cell {0}: {1}.",
                        primaryCellName, ex.GetType().Name);

                Logger.LogError(errorMsg, ex.Message);
                Logger.ReportError(errorMsg, ex.Message);
            }
            else
            {
                var warnMsg =
                    string.Format(CultureInfo.InvariantCulture,
                        "MonitorEvent error for primary cell {0}: {1}.  Retrying backup cell {2}.",
                        primaryCellName, ex.GetType().Name, backupCellName);

                Logger.LogWarning(warnMsg, ex.Message);
                Logger.ReportWarning(warnMsg, ex.Message);
            }
        }

        /// <summary>
        /// No further fallback exists for the backup cell, so this is always logged and reported as
        /// an error.
        /// </summary>
        private void ReportBackupCellEx(Exception ex, string backupCellName)
        {
            var msg = string.Format(CultureInfo.InvariantCulture,
                "MonitorEvent error for backup cell {0}: {1}.", backupCellName,
                ex.GetType().Name);

            Logger.LogError(msg, ex.Message);
            Logger.ReportError(msg, ex.Message);
        }

        /// <summary>
        /// The execution cell comes from the result, so it names the backup cell when the events
        /// came from there.
        /// </summary>
        private void Publish(IActivityInputs requiredInputs, QueryResult res)
        {
            _publisher.PublishInputs(requiredInputs);
            _publisher.PublishResults(res.Events, res.SlotDefinitions);
            _publisher.PublishExecCell(res.ExecCellName);
        }
    }
}
