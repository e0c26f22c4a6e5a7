/*
 * Provides the shared design, validation and lookup logic for the polling monitor activities.
 * Derived commands call DoDesign for the interval, lag tolerance and time outputs. They use
 * GetValidHosts, GetValidServices and GetLagToleranceMinutes to build the arguments for
 * MonitorProcessor.ProcessResults. HandleServiceEx decides whether a service failure stops the
 * activity or is only logged and reported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Activities.Orchestrator.Design.Replacements;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime;
using static Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime.DesignTimeNames;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public abstract class MonitorCmdBase : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput(MonitorInterval)
                .AsInt32()
                .WithDefaultValue(30);

            ctx.DesignInput(LagToleranceMinutes)
                .AsInt32()
                .WithDefaultValue(DefaultLagToleranceMinutes);

            ctx.DesignOutput(StartTimeOut)
                .AsDateTime();

            ctx.DesignOutput(EndTimeOut)
                .AsDateTime();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Intervals below MinMonitorInterval are rejected before execution; for example, 10
            // fails while 15 passes.
            if (ctx[MonitorInterval].AsInt32() < MinMonitorInterval)
            {
                throw ExceptionFactory.InvalidMonitorInterval(MinMonitorInterval);
            }
        }

        protected void HandleServiceEx(IExecuteContext ctx, NagiosServiceException ex)
        {
            // Only errors whose message contains this text are logged and reported; any other
            // service error is rethrown and ends the activity.
            if (!ex.Message.Contains("Nagios HTTP request error"))
            {
                throw ex;
            }

            // The title built from the activity Name is used for both the log line and the
            // reported error.
            string title = string.Format(CultureInfo.InvariantCulture, "{0} failure", this.Name);
            ctx.Logger.LogError(string.Format(CultureInfo.InvariantCulture, "{0}: {1}.", title, ex.Message));
            ctx.Logger.ReportError(title, ex.Message);
        }

        protected static ICollection<NagiosHostGroup.HostInfo> GetValidHosts(IExecuteContext ctx)
        {
            var hgName = ctx.ContainsInput(HostGroupName)
                ? ctx[HostGroupName].AsString()
                : string.Empty;

            // An empty or missing group name yields null, which ProcessResults treats as no host
            // restriction; an empty list would instead exclude every host.
            if (hgName.IsNullOrEmpty())
            {
                return null;
            }

            var filterBuilder = new MonitorHostStatusCmd.GetHostGroupsWithMembersFilterBuilder(null);
            filterBuilder.AddFilter("hostgroup_name", "", hgName);
            var hostgroups = ctx.Service.GetHostGroupsWithMembers(filterBuilder);

            if (hostgroups.Count == 0)
            {
                throw ExceptionFactory.HostGroupNotFound(hgName);
            }

            // When several groups come back, only the first group's members are used.
            return hostgroups.First().Members.ToList();
        }

        protected ICollection<NagiosServiceGroup.ServiceInfo> GetValidServices(IExecuteContext ctx)
        {
            var sgName = ctx.ContainsInput(ServiceGroupName)
                ? ctx[ServiceGroupName].AsString()
                : string.Empty;

            if (sgName.IsNullOrEmpty())
            {
                return null;
            }

            // The builder is created with null activity filters, and the service group name is
            // added directly under its REST parameter name.
            var filterBuilder = new MonitorHostStatusCmd.GetHostGroupsWithMembersFilterBuilder(null);
            filterBuilder.AddFilter("servicegroup_name", "", sgName);
            var servicegroups = ctx.Service.GetServiceGroupsWithMembers(filterBuilder);

            if (servicegroups.Count == 0)
            {
                throw ExceptionFactory.ServiceGroupNotFound(sgName);
            }

            return servicegroups.First().Members.ToList();
        }

        /// <summary>
        /// Falls back to the 5-minute default when the input is absent.
        /// </summary>
        protected static int GetLagToleranceMinutes(IExecuteContext ctx) =>
            ctx.ContainsInput(LagToleranceMinutes)
                ? ctx[LagToleranceMinutes].AsInt32()
                : DefaultLagToleranceMinutes;

        protected const int MinMonitorInterval = 15;
        protected const int DefaultLagToleranceMinutes = 5;

        /// <summary>
        /// Format used for the published start and end time strings.
        /// </summary>
        protected const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
    }
}
