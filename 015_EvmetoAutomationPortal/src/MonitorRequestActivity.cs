/*
 * Polls the portal for requests created or updated since a moving start time and finishes once it
 * finds requests it has not already reported. Each pass sleeps for the interval, lists requests
 * matching the designer filters plus a date filter from the MonitorWindow, drops those already
 * cached, publishes the rest and moves the window to their latest Updated time. Failures are
 * logged and reported as warnings and polling continues; only a pass that publishes something ends
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [ActivityAttribute(Name = "Monitor Request")]
    [ActivityMonitor]
    public class MonitorRequestActivity : ActivityBase
    {
        /// <summary>
        /// Lazy defers building the window until first use, after the inputs are set; in the
        /// constructor MonitorInterval still holds its initializer value.
        /// </summary>
        private readonly Lazy<MonitorWindow> _monitorWindow;

        /// <summary>
        /// Holds the requests published by the last trigger so a later poll whose date filter
        /// includes the boundary time does not report them again.
        /// </summary>
        private readonly List<AutomationRequest> _monitorCache = new List<AutomationRequest>();

        [ActivityInput("Monitor Interval (seconds)", Default = 15)]
        public int MonitorInterval { get; set; } = 15;

        [ActivityInput("Monitor New Request", Default = true)]
        public bool MonitorNewRequests { get; set; } = true;

        [ActivityInput("Monitor Updated Requests", Default = true)]
        public bool MonitorUpdatedRequests { get; set; } = true;

        public MonitorRequestActivity()
        {
            _monitorWindow = new Lazy<MonitorWindow>(() => new MonitorWindow(MonitorInterval));
        }

        [ActivityOutput("Request Count", "The number of requests that triggered the monitor.")]
        public int RequestCount { get; set; }

        private MonitorWindow MonitorWindow => _monitorWindow.Value;

        protected override void HandleDesign(DesignContext context)
        {
            context.AddFiltersFor<AutomationRequest>();
            context.AddOutputsFor<AutomationRequest>();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            if (MonitorInterval < Constants.MinimumMonitorInterval)
            {
                throw ExceptionFactory.MonitorIntervalOutOfRangeException();
            }

            // At least one trigger kind must be on, otherwise nothing could ever fire.
            if(MonitorNewRequests == false && MonitorUpdatedRequests == false)
            {
                throw ExceptionFactory.MissingTriggerOptionsException();
            }

            RequestCount = 0;
            StartMonitoring(context);
        }

        private void StartMonitoring(ExecuteContext context)
        {
            IList<KeyValuePair<string, object>> baseFilters = context.GetFilters<AutomationRequest>();
            IEqualityComparer<AutomationRequest> comparer = (MonitorUpdatedRequests) ? RequestComparers.ByUpdatedDate : RequestComparers.ByCreatedDate;

            while (true)
            {
                try
                {
                    // Sleeping first means the first query runs one interval after the activity
                    // starts.
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(MonitorInterval));

                    LogInfo(string.Format("Monitoring requests from {0} ...", MonitorWindow.Value));

                    List<AutomationRequest> requests = context.Requests
                        .List(options =>
                        {
                            options.Filters.AddRange(baseFilters);

                            // Get requests >= the last finish time
                            options.Filters.Add((MonitorUpdatedRequests) ? "filter.updated.gte" : "filter.created.gte", MonitorWindow.Value);
                        });

                    // We need to explicitly remove created requests, as we've used the Updated filter
                    // to query the underlying API
                    if (!MonitorNewRequests)
                    {
                        // Requests whose Created equals Updated were never changed after creation
                        // and are dropped when only updates are wanted.
                        requests.RemoveAll(request => request.Created == request.Updated);
                    }

                    // Example: after publishing a request updated at 10:05 the window moves to
                    // 10:05; the next gte query returns it again and Except removes it because it
                    // is cached.
                    List<AutomationRequest> newRequests = requests.Except(_monitorCache, comparer).ToList();

                    // Nothing new: continue skips to the next sleep and poll.
                    if (newRequests.Count == 0)
                        continue;

                    // We've got new resources so we can reset the cache
                    _monitorCache.Clear();

                    // Add the latest resources into the monitor cache for future comparison
                    _monitorCache.AddRange(newRequests);
                    
                    // Set the # of requests activity output
                    RequestCount = _monitorCache.Count;

                    // Publish request objects
                    context.Publish(_monitorCache);

                    // Get the latest update time
                    DateTimeOffset? lastUpdateTime = _monitorCache.Max(request => request.Updated);

                    // Save the monitor time
                    if (lastUpdateTime.HasValue)
                        MonitorWindow.Set(lastUpdateTime.Value);

                    LogInfo(string.Format("Monitor retrieved {0} requests", RequestCount));
                }
                catch (Exception ex)
                {
                    // Any exception in the pass is logged and surfaced as a warning, then polling
                    // resumes after the next sleep.
                    LogError("Monitor failed with error: " + ex.Message);
                    ReportWarning(ex.Message);
                    continue;
                }

                // Reached only after a pass published requests, ending the monitor run.
                break;
            }
        }
    }
}
