/*
 * Monitors service state changes and blocks until at least one change passes the host-group and
 * service-group filters. DoExecute loops: it reads the processor's next start time, sleeps for the
 * monitor interval, and queries service status changed since that start. It post-filters the rows
 * and passes them to the processor together with the valid host and service sets and the lag
 * tolerance. The loop ends only when the processor returns a non-empty set, which is then
 * published with the query window. The processor is an instance field, so its start-time state
 * carries across iterations.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using static Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.NagiosHostGroup;
using static Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.NagiosServiceGroup;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    /// <summary>
    /// Publish any new service state changes, and their status, if they match both the Host Group and Service Group
    /// parameters
    /// </summary>
    public class MonitorServiceStatusCmd : MonitorCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            // The base monitor inputs are designed first, before this command's own inputs and
            // outputs.
            base.DoDesign(ctx);
            ctx.DesignInput("Host Group Name").AsString().NotRequired();
            ctx.DesignInput("Service Group Name").AsString().NotRequired();

            ctx.DesignOutput("Service Status Count").AsNumber();
            // Correlated outputs use NagiosServiceStatusForMonitor so that "Last State Change" is
            // published as a DateTime output.
            ctx.DesignCorrelatedOutputs(typeof(NagiosServiceStatusForMonitor));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var validHosts = GetValidHosts(ctx);
            var validServices = GetValidServices(ctx);

            // On a first run this is false, so a service exception from the first query is
            // rethrown instead of being handled.
            var startMonitoringServices = _monitorProcessor.Started();
            // A tolerance of 5 minutes becomes a five-minute TimeSpan that ProcessResults uses.
            var lagTolerance = TimeSpan.FromMinutes(GetLagToleranceMinutes(ctx));

            DateTime startTime;
            ICollection<NagiosServiceStatus> filteredResults;
            DateTime endTime;
            // It starts as an empty list because `continue` jumps straight to the while test,
            // which must read a defined value.
            ICollection<NagiosServiceStatus> processedResults = new List<NagiosServiceStatus>();

            do
            {
                // The start time is read before the sleep, so changes that happen during the sleep
                // fall inside the queried window.
                startTime = _monitorProcessor.NextStartTime;

                // The interval is given in seconds; 30 becomes a 30000 ms sleep.
                System.Threading.Thread.Sleep(ctx["Montior Interval (sec)"].AsInt32()*1000);

                filteredResults = GetServiceStatus(startTime, ctx, startMonitoringServices);
                endTime = DateTime.Now;

                // From the second query on, service exceptions are handled and treated as an empty
                // result.
                if (!startMonitoringServices) startMonitoringServices = true;

                if (filteredResults.Count == 0) continue;

                // The processor may reject every row, in which case the loop keeps polling.
                processedResults = _monitorProcessor.ProcessResults(filteredResults, validHosts, validServices, lagTolerance);
            } while (processedResults.Count == 0);
            // The publisher is shared with GetServiceStatusCmd; the window bounds are formatted
            // with DateTimeFormat.
            return new GetServiceStatusCmd.ServiceStatusPublisher(processedResults, startTime.ToString(DateTimeFormat), endTime.ToString(DateTimeFormat));
        }

        private ICollection<NagiosServiceStatus> GetServiceStatus(DateTime startTime, IExecuteContext ctx,
            bool handleServiceEx)
        {
            var filter = new GetServiceStatusCmd.GetServiceStatusFilterBuilder(ctx.ActivityFilters);
            // The start time is sent as year-month-day, a plus sign, then hour.minute.second in
            // the invariant culture, matched with "gte:" so changes at exactly the start are
            // included.
            filter.AddFilter("last_state_change", "gte:", startTime.ToString("yyyy-MM-dd+HH.mm.ss", System.Globalization.CultureInfo.InvariantCulture), typeof(DateTime));
            try
            {
                var result = ctx.Service.GetServiceStatus(filter);

                // The server-side query uses the builder's filters; PostFilters are then applied
                // locally to the returned rows.
                return DoPostFiltering(result, filter.PostFilters);
            }
            catch (NagiosServiceException e)
            {
                // If the exception is rethrown here, the activity fails; otherwise HandleServiceEx
                // runs and the empty list keeps the loop going.
                if (!handleServiceEx) throw;
                HandleServiceEx(ctx, e);
                return new List<NagiosServiceStatus>();
            }
        }

        private readonly MonitorServiceStatusProcessor _monitorProcessor = new MonitorServiceStatusProcessor();

        /// <summary>
        /// Maps service status fields onto the processor's generic record accessors; every service
        /// record is treated as having a service name.
        /// </summary>
        private class MonitorServiceStatusProcessor : MonitorProcessor<NagiosServiceStatus>
        {
            protected override DateTime RecordTime(NagiosServiceStatus rec)
            {
                return rec.last_state_change;
            }
            protected override string RecordHostName(NagiosServiceStatus rec)
            {
                return rec.host_name;
            }
            protected override string RecordServiceName(NagiosServiceStatus rec)
            {
                return rec.name;
            }
            protected override bool RecordHasServiceName(NagiosServiceStatus rec)
            {
                return true;
            }
        }

        /// <summary>
        /// `new` hides the base property so the ActivityOutput attribute can be attached to it.
        /// </summary>
        private class NagiosServiceStatusForMonitor : NagiosServiceStatus
        {
            [ActivityOutput("Last State Change")]
            public new DateTime last_state_change { get; set; }
        }
    }
}
