/*
 * Waits for new or changed entries on the chosen form and publishes them as one batch each time
 * the activity fires. Each pass sleeps for the monitor interval, queries entries created or
 * modified since the window start, and drops those in the previous batch. The passes repeat until
 * some entries are left. That batch then replaces the cache and the window moves to its latest
 * date, so this state carries over from one run of the instance to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Evmeto.BMC.Helix.Itsm.Core;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
    [ActivityMonitor]
    [Activity("Monitor Requests")]
    public class MonitorRequestsActivity : HelixActivityBase
    {
        /// <summary>
        /// Lazy, so the window is built on first use with the interval value set at that time, not
        /// the value held during construction.
        /// </summary>
        private readonly Lazy<MonitorWindow> _monitorWindow;
        /// <summary>
        /// Holds only the last published batch. It is cleared and refilled whenever entries are
        /// found.
        /// </summary>
        private readonly List<HelixEntry> _cache = new List<HelixEntry>();

        public MonitorRequestsActivity()
        {
            _monitorWindow = new Lazy<MonitorWindow>(() => new MonitorWindow(TimeSpan.FromSeconds(MonitorIntervalSeconds)));
        }

        [ActivityInput("Monitor Interval (seconds)", Default = Orchestrator.MonitorIntervalSeconds)]
        public int MonitorIntervalSeconds { get; set; } = Orchestrator.MonitorIntervalSeconds;

        [ActivityInput("Monitor New Requests", Default = true)]
        public bool MonitorNewRequests { get; set; } = true;

        [ActivityInput("Monitor Updated Requests", Default = true)]
        public bool MonitorUpdatedRequests { get; set; } = true;

        [ActivityOutput("Request Count", "The number of requests that were retrieved.")]
        public int RequestCount { get; private set; }

        private MonitorWindow MonitorWindow => _monitorWindow.Value;

        protected override void DesignActivityCore(HelixDesignContext designer)
        {
            designer.AddInput("Use Field Labels")
                    .WithBooleanBrowser()
                    .WithDefaultValue(designer.UseFieldLabels)
                    .WithRedesign();

            designer.AddFiltersForAllFields();

            designer.AddOutputsForAllFields();
        }

        protected override void ExecuteActivityCore(HelixExecuteContext context)
        {
            try
            {
                IEnumerable<HelixEntry> entries = StartMonitoring(context);

                RequestCount = context.PublishEntries(entries);
            }
            catch (HelixClientException ex)
            {
                // Client errors become warnings and end this run without output, and RequestCount
                // keeps its earlier value.
                ReportWarning("BMC Helix ITSM", ex.Message);
            }
        }

        private IList<HelixEntry> GetEntries(HelixExecuteContext context)
        {
            IList<HelixEntry> entries = context.GetEntries(x =>
            {
                x.Filters = context.Filters;
                x.InternalQuery = GetMonitorWindowQuery();
            });

            // When updates are monitored, a cached entry with a newer modified date must get
            // through, so the date takes part in equality. Otherwise the ID alone decides.
            var filter = MonitorUpdatedRequests
                ? ModifiedEntryComparer.Instance
                : NewEntryComparer.Instance;

            // Any responses should not be in the current cache list.
            return entries.Except(this._cache, filter)
                          .ToList();
        }

        private string GetMonitorWindowQuery()
        {
            if (MonitorUpdatedRequests && MonitorNewRequests)
            {
                return MonitorWindow.GetMonitorNewAndUpdatedQuery();
            }

            if (MonitorUpdatedRequests)
            {
                return MonitorWindow.GetMonitorUpdatedQuery();
            }

            if (MonitorNewRequests)
            {
                return MonitorWindow.GetMonitorNewQuery();
            }

            // With both options off, no query applies, so the run fails instead of monitoring.
            throw MissingTriggerOptionsException();
        }

        private static Exception MissingTriggerOptionsException()
        {
            return new MissingPropertyException("You must enbable the Monitor New Requests or Monitor Updated Requests properties.");
        }

        private IEnumerable<HelixEntry> StartMonitoring(HelixExecuteContext context)
        {
            IList<HelixEntry> entries;

            // Spin until we have some entries to return
            do
            {
                // Sleeping before the first query means even the first result takes at least one
                // interval.
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(MonitorIntervalSeconds));

                LogInfo($"Monitoring '{FormName}' from {MonitorWindow.Begin:o}");

                entries = GetEntries(context);
            }
            while (!entries.Any());

            _cache.Clear();
            _cache.AddRange(entries);

            LogInfo($"BMC Helix ITSM: Monitoring '{FormName}' found {_cache.Count} entries.");
            // Because the queries use >=, entries stamped exactly at the new start come back on
            // the next pass, and the cache comparison removes them. For example, if the newest
            // date in the batch is 10:00:05, the next pass asks for entries at or after 10:00:05.
            MonitorWindow.ResetTo(_cache.Max(x => !MonitorUpdatedRequests ? x.CreateDate : x.ModifiedDate));

            return _cache;
        }
    }
}
