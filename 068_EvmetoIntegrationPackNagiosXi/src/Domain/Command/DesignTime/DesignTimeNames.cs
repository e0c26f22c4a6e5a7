namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime
{
    /// <summary>
    /// Input, output and filter names the commands design and publish under, joined to the
    /// display names in Strings.
    /// </summary>
    public static class DesignTimeNames
    {
        /// <summary>
        /// Each name is the display string itself. Changing the string in Strings changes the
        /// published input, output or filter name too.
        /// </summary>
        public const string StartTime = Strings.StartTime;
        public const string EndTime = Strings.EndTime;
        public const string MonitorInterval = Strings.MonitorInterval;
        public const string LagToleranceMinutes = Strings.LagToleranceMinutes;
        public const string HostGroupName = Strings.HostGroupName;
        public const string ServiceGroupName = Strings.ServiceGroupName;

        /// <summary>
        /// Outputs share the input strings for StartTime and EndTime. They are told apart only by
        /// being published as outputs.
        /// </summary>
        public const string StartTimeOut = Strings.StartTime;
        public const string EndTimeOut = Strings.EndTime;
        public const string AlertCountOut = Strings.AlertCount;
        public const string LogEntryCountOut = Strings.LogEntryCount;
        public const string StateEntryCountOut = Strings.StateEntryCount;
        public const string HostStatusCountOut = Strings.HostStatusCount;
        public const string LastStateChangeOut = Strings.LastStateChange;

        /// <summary>
        /// Filters on published data reuse the display strings as their names, so these must stay
        /// aligned with the outputs the monitors publish.
        /// </summary>
        public const string InstanceIDFilter = Strings.InstanceId;
        public const string AlertTimeFilter = Strings.AlertTime;
        public const string AlertTypeFilter = Strings.AlertType;
        public const string AlertDetailsFilter = Strings.AlertDetails;
        public const string EntryTimeFilter = Strings.EntryTime;
        public const string EntryTypeFilter = Strings.EntryType;
        public const string EntryDetailsFilter = Strings.EntryDetails;
        public const string ObjectTypeFilter = Strings.ObjectType;
        public const string StateTypeFilter = Strings.StateType;
        public const string StateFilter = Strings.State;
        public const string LastStateFilter = Strings.LastState;
        public const string LastHardStateFilter = Strings.LastHardState;
    }
}
