/*
 * Implements a polling activity that waits for Nagios XI hosts whose state changed since the last
 * detection and publishes their status. Each pass takes the window start from the processor and
 * sleeps for the monitor interval. It asks the service for host status with last_state_change at
 * or after that start and applies the builder's post filters. MonitorHostStatusProcessor then
 * drops repeats and hosts outside the optional host group. Only the lower bound of the window is
 * sent to the service.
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
    public class MonitorHostStatusCmd : MonitorCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            base.DoDesign(ctx);

            ctx.DesignInput(HostGroupName)
                .AsString()
                .NotRequired();

            ctx.DesignOutput(HostStatusCountOut)
                .AsNumber();

            // Correlated outputs come from NagiosHostStatusForMonitor, whose redeclared
            // last_state_change carries the LastStateChangeOut output attribute.
            ctx.DesignCorrelatedOutputs(typeof(NagiosHostStatusForMonitor));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var monitoredHosts = MonitorCmdBase.GetValidHosts(ctx);
            // This is false on the processor's first run, so errors from the first poll are
            // rethrown rather than logged.
            var handleServiceEx = _monitorProcessor.Started();

            var lagTol = TimeSpan.FromMinutes(GetLagToleranceMinutes(ctx));

            DateTime startTime;
            ICollection<NagiosHostStatus> hostStatus;
            DateTime endTime;
            ICollection<NagiosHostStatus> monitoredResults;

            while (true)
            {
                startTime = _monitorProcessor.NextStartTime;
                Thread.Sleep(ctx[MonitorInterval].AsInt32() * 1000);

                hostStatus = GetHostStatus(startTime, ctx, handleServiceEx);
                // Unlike the alert monitor, this reads the end time after the query returns, so
                // the published window includes the query duration.
                endTime = DateTime.Now;

                if (handleServiceEx == false)
                {
                    handleServiceEx = true;
                }

                if (hostStatus.Count == 0)
                {
                    continue;
                }

                // No service group applies to host status, so null disables the service check and
                // RecordServiceName is never called.
                monitoredResults = _monitorProcessor.ProcessResults(hostStatus, monitoredHosts, null, lagTol);

                if (monitoredResults.Count > 0)
                {
                    break;
                }
            }

            return new GetHostStatusCmd.HostStatusPublisher(monitoredResults, startTime.ToString(DateTimeFormat), endTime.ToString(DateTimeFormat));
        }

        private ICollection<NagiosHostStatus> GetHostStatus(DateTime startTime, IExecuteContext ctx, bool handleServiceEx)
        {
            var filterBuilder = new GetHostStatusCmd.GetHostStatusFilterBuilder(ctx.ActivityFilters);
            // The lower bound uses the gte: relation and this date pattern, unlike the Unix
            // timestamps in the alert and log builders; typeof(DateTime) tells the builder the
            // value's type.
            filterBuilder.AddFilter(@"last_state_change", "gte:", startTime.ToString(@"yyyy-MM-dd+HH.mm.ss"), typeof(DateTime));

            try
            {
                var hosts = ctx.Service.GetHostStatus(filterBuilder);
                // The builder's post filters are applied locally to the returned hosts before they
                // reach the processor.
                return DoPostFiltering(hosts, filterBuilder.PostFilters);
            }
            catch (NagiosServiceException ex)
            {
                if (!handleServiceEx)
                {
                    throw;
                }

                HandleServiceEx(ctx, ex);
                return new List<NagiosHostStatus>();
            }
        }

        private readonly MonitorHostStatusProcessor _monitorProcessor = new MonitorHostStatusProcessor();

        /// <summary>
        /// Used by the group lookups in MonitorCmdBase, which add filters by REST name directly.
        /// Its name and type mappings throw NotSupportedException, so it cannot translate activity
        /// filters.
        /// </summary>
        public class GetHostGroupsWithMembersFilterBuilder : FilterBuilderRestApi
        {
            public GetHostGroupsWithMembersFilterBuilder(IEnumerable<IFilterCriteria> activityFilters) : base(activityFilters)
            { }

            #region FilterBuilderRestApi implementation
            protected override string GetInternalName(IFilterCriteria filterCriteria)
            {
                throw new NotSupportedException();
            }

            protected override Type GetInternalType(IFilterCriteria filterCriteria)
            {
                throw new NotSupportedException();
            }
            #endregion
        }

        private class MonitorHostStatusProcessor : MonitorProcessor<NagiosHostStatus>
        {
            protected override DateTime RecordTime(NagiosHostStatus rec) => rec.last_state_change;
            protected override string RecordHostName(NagiosHostStatus rec) => rec.name;
            /// <summary>
            /// This throws because host records have no service. RecordHasServiceName returns false
            /// and null services are passed, so ProcessResults never reaches it.
            /// </summary>
            protected override string RecordServiceName(NagiosHostStatus rec) => throw new NotSupportedException();
            protected override bool RecordHasServiceName(NagiosHostStatus rec) => false;
        }

        /// <summary>
        /// The new last_state_change hides the base property in order to attach the output
        /// attribute; the records actually fetched remain NagiosHostStatus.
        /// </summary>
        private class NagiosHostStatusForMonitor : NagiosHostStatus
        {
            [ActivityOutput(LastStateChangeOut)]
            public new DateTime last_state_change { get; set; }
        }
    }
}
