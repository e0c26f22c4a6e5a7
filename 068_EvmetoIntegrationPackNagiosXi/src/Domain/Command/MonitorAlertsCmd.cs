/*
 * Implements a polling activity that waits until new Nagios XI alerts appear and then publishes
 * them. Each pass of the loop takes the window start from the MonitorAlertsProcessor and sleeps
 * for the monitor interval. It then queries alerts up to the current time through GetAlertsCmd's
 * filter builder. The processor drops alerts it has already reported and alerts outside the chosen
 * host and service groups. The loop ends only when at least one alert survives, and the result is
 * published through GetAlertsCmd.AlertsPublisher.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Activities.Orchestrator.Design.Replacements;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime;
using static Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime.DesignTimeNames;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public class MonitorAlertsCmd : MonitorCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            base.DoDesign(ctx);

            // Both group inputs are optional; when left empty, GetValidHosts or GetValidServices
            // returns null and ProcessResults applies no host or service restriction.
            ctx.DesignInput(HostGroupName)
                .AsString()
                .NotRequired();

            ctx.DesignInput(ServiceGroupName)
                .AsString()
                .NotRequired();

            ctx.DesignOutput(AlertCountOut)
                .AsNumber();

            ctx.DesignCorrelatedOutputs(typeof (NagiosAlert));

            ctx.DesignFilter(InstanceIDFilter)
                .WithRelations(FilterRelations.Numeric);

            ctx.DesignFilter(AlertTimeFilter)
                .WithRelations(FilterRelations.Numeric);

            ctx.DesignFilter(AlertTypeFilter)
                .WithRelations(FilterRelations.Numeric)
                .WithListBrowser(NagiosAlert.AlertTypeOptions);

            ctx.DesignFilter(AlertDetailsFilter)
                .WithRelations(FilterRelations.StringInclude);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var monitoredHosts = MonitorCmdBase.GetValidHosts(ctx);
            var monitoredServices = GetValidServices(ctx);
            // Started is read before NextStartTime is first accessed, so it is false on this
            // processor's first run, and service errors on that first poll are rethrown instead of
            // logged.
            var handleServiceEx = _monitorProcessor.Started();

            var lagTol = TimeSpan.FromMinutes(GetLagToleranceMinutes(ctx));
            ICollection<NagiosAlert> detectedAlerts;
            DateTime startTime;
            DateTime endTime;

            while (true)
            {
                // The processor's start time stays unchanged after an empty or fully filtered
                // poll, so the next window reaches back to the same start and keeps growing until
                // something is detected.
                startTime = _monitorProcessor.NextStartTime;
                // MonitorInterval is in seconds; for example, 30 sleeps 30000 ms.
                Thread.Sleep(ctx[MonitorInterval].AsInt32()*1000);
                // The end time is taken after sleeping and before querying, so the window covers
                // the whole sleep.
                endTime = DateTime.Now;

                var alerts = GetAlerts(startTime, endTime, ctx, handleServiceEx);

                // Once the first poll has completed, later service failures go through
                // HandleServiceEx and count as an empty result.
                if (!handleServiceEx)
                {
                    handleServiceEx = true;
                }

                if (alerts.Count == 0)
                {
                    continue;
                }

                detectedAlerts = _monitorProcessor.ProcessResults(alerts, monitoredHosts, monitoredServices, lagTol);

                if (detectedAlerts.Count > 0)
                {
                    break;
                }
            }

            return new GetAlertsCmd.AlertsPublisher(detectedAlerts, startTime.ToString(DateTimeFormat), endTime.ToString(DateTimeFormat));
        }


        private ICollection<NagiosAlert> GetAlerts(DateTime startTime, DateTime endTime, IExecuteContext ctx, bool handleServiceEx)
        {
            var filterBuilder = new GetAlertsCmd.GetAlertsFilterBuilder(ctx.ActivityFilters, startTime, endTime);

            try
            {
                return ctx.Service.GetAlerts(filterBuilder);
            }
            catch (NagiosServiceException ex)
            {
                // While errors are not yet handled, the original exception propagates. Otherwise
                // HandleServiceEx either rethrows or logs the error, and the empty list lets the
                // loop keep polling.
                if (!handleServiceEx)
                {
                    throw;
                }

                HandleServiceEx(ctx, ex);
                return new List<NagiosAlert>();
            }
        }

        /// <summary>
        /// The processor is held per command instance, so the start time and the already reported
        /// alerts carry over between DoExecute calls on the same instance.
        /// </summary>
        private readonly MonitorAlertsProcessor _monitorProcessor = new MonitorAlertsProcessor();
    }

    /// <summary>
    /// Maps alert fields for the shared processor: entry_time drives the window, and only service
    /// alerts are checked against the service group.
    /// </summary>
    public class MonitorAlertsProcessor : MonitorProcessor<NagiosAlert>
    {
        protected override DateTime RecordTime(NagiosAlert rec) => rec.entry_time;
        protected override string RecordHostName(NagiosAlert rec) => rec.HostName;
        protected override string RecordServiceName(NagiosAlert rec) => rec.ServiceDescription;
        protected override bool RecordHasServiceName(NagiosAlert rec) => rec.IsServiceAlert;
    }
}
