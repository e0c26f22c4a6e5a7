/*
 * Declares the contract for a Nagios XI service and the set of commands it can execute. Each query
 * receives a filter builder and returns a collection of typed records. ExecuteCommand pairs a
 * NagiosCommand with a filter builder.
 */
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    public interface INagiosApiService
    {
        ServiceConfiguration Configuration { get; }
        ICollection<NagiosHost> GetHosts(IFilterBuilder filterBuilder);
        /// <summary>
        /// The group queries take the concrete FilterBuilderRestApi instead of IFilterBuilder, so a
        /// caller holding only the interface must have that concrete builder to call them.
        /// </summary>
        ICollection<NagiosHostGroup> GetHostGroupsWithMembers(FilterBuilderRestApi filterBuilder);
        ICollection<NagiosHostStatus> GetHostStatus(IFilterBuilder filterBuilder);
        ICollection<NagiosService> GetServices(IFilterBuilder filterBuilder);
        ICollection<NagiosServiceGroup> GetServiceGroupsWithMembers(FilterBuilderRestApi filterBuilder);
        ICollection<NagiosServiceStatus> GetServiceStatus(IFilterBuilder filterBuilder);
        ICollection<NagiosStateEntry> GetStateHistory(IFilterBuilder filterBuilder);
        ICollection<NagiosAlert> GetAlerts(IFilterBuilder filterBuilder);
        ICollection<NagiosLogEntry> GetLogEntries(IFilterBuilder filterBuilder);
        ICollection<NagiosScheduledDowntime> GetScheduledDowntime(IFilterBuilder filterBuilder);
        /// <summary>
        /// Returns no value, so a caller gets no result back from executing a command.
        /// </summary>
        void ExecuteCommand(NagiosCommand command, IFilterBuilder filterBuilder);
    }

    /// <summary>
    /// Valid Nagios external command identifiers, from the Nagios External Command Reference
    /// </summary>
    public enum NagiosCommand
    {
        // ReSharper disable InconsistentNaming
        ACKNOWLEDGE_HOST_PROBLEM = 33,
        ACKNOWLEDGE_SVC_PROBLEM = 34,
        REMOVE_HOST_ACKNOWLEDGEMENT = 51,
        REMOVE_SVC_ACKNOWLEDGEMENT = 52,

        /// <summary>
        /// Values are set explicitly and have gaps (56 jumps to 78), so reordering or inserting
        /// members leaves existing numbers unchanged. Editing a value changes the number that
        /// member stands for.
        /// </summary>
        SCHEDULE_HOST_DOWNTIME = 55,
        SCHEDULE_SVC_DOWNTIME = 56,
        DEL_HOST_DOWNTIME = 78,
        DEL_SVC_DOWNTIME = 79,

        SCHEDULE_HOSTGROUP_HOST_DOWNTIME = 84,
        SCHEDULE_HOSTGROUP_SVC_DOWNTIME = 85,
        SCHEDULE_HOST_SVC_DOWNTIME = 86,

        SCHEDULE_SERVICEGROUP_HOST_DOWNTIME = 121,
        SCHEDULE_SERVICEGROUP_SVC_DOWNTIME = 122,
        // ReSharper restore InconsistentNaming
    }
}
