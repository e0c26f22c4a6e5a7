using System;

namespace Evmeto.IntegrationPack.NagiosXi
{
    /// <summary>
    /// Labels shown for configuration fields, activities and published data. These are const, so
    /// their values are copied into every assembly that uses them, and those assemblies need
    /// rebuilding after a change.
    /// </summary>
    public class Strings
    {
        public const string EvmetoNagiosXiIp = "Evmeto.NagiosXi.IP";
        
        public const string NagiosXiConfiguration = "Nagios XI Configuration";

        /// <summary>
        /// These configuration labels are matched as text. Renaming one changes the key used to
        /// look up a saved setting.
        /// </summary>
        public const string ServerUrl = "Nagios XI Server URL";
        public const string UserName = "User Name";
        public const string Password = "Password";
        public const string Ticket = "Ticket";
        public const string Key = "Key";
        public const string SkipCertificateValidation = "Skip Certificate Validation";

        public const string GetHosts = "Get Hosts";
        public const string GetServices = "Get Services";
        public const string GetHostStatus = "Get Host Status";
        public const string GetServiceStatus = "Get Service Status";
        public const string GetStateHistory = "Get State History";

        public const string GetAlerts = "Get Alerts";
        public const string GetLogEntries = "Get Log Entries";
        public const string GetScheduledDowntime = "Get Scheduled Downtime";

        public const string AcknowledgeProblem = "Acknowledge Problem";
        public const string RemoveAcknowledgement = "Remove Acknowledgement";
        public const string ScheduleDowntime = "Schedule Downtime";

        public const string MonitorAlerts = "Monitor Alerts";
        public const string MonitorLogEntries = "Monitor Log Entries";
        public const string MonitorHostStatus = "Monitor Host Status";
        public const string MonitorServiceStatus = "Monitor Service Status";

        public const string HostCount = "Host Count";
        public const string ServiceCount = "Service Count";
        public const string HostStatusCount = "Host Status Count";

        public const string HostId = "Host ID";
        public const string ServiceId = "Service ID";
        public const string HostStatusId = "Host Status ID";

        public const string HostName = "Host Name";
        public const string HostAddress = "Host Address";
        public const string InstanceId = "Instance ID";
        public const string IsActive = "Is Active";
        public const string ConfigType = "Config Type";
        public const string HostAlias = "Host Alias";
        public const string HostDisplayName = "Host Display Name";
        public const string ServiceDisplayName = "Service Display Name";
        /// <summary>
        /// The unit in a label is text only. No value is converted because of it, so it must agree
        /// with how the value is produced.
        /// </summary>
        public const string CheckInterval = "Check Interval (min)";
        public const string RetryInterval = "Retry Interval (min)";

        public const string MaxCheckAttempts = "Max Check Attempts";
        public const string FirstNotificationDelay = "First Notification Delay (min)";
        public const string NotificationInterval = "Notification Interval";
        public const string PassiveChecksEnabled = "Passive Checks Enabled";
        public const string ActiveChecksEnabled = "Active Checks Enabled";
        public const string NotificationsEnabled = "Notifications Enabled";
        public const string Notes = "Notes";
        public const string StatusMapImage = "Status Map Image";
        public const string StatusUpdateTime = "Status Update Time";
        public const string IsFlapping = "Is Flapping";
        public const string Latency = "Latency (sec)";
        public const string StatusText = "Status Text";
        public const string StatusTextLong = "Status Text Long";
        public const string CurrentState = "Current State";
        public const string PerformanceData = "Performance Data";
        public const string ShouldBeScheduled = "Should Be Scheduled";
        public const string CheckType = "Check Type";
        public const string LastStateChange = "Last State Change";
        public const string LastHardStateChange = "Last Hard State Change";
        public const string LastHardState = "Last Hard State";
        public const string LastTimeUp = "Last Time Up";
        public const string LastTimeDown = "Last Time Down";
        public const string LastTimeUnreachable = "Last Time Unreachable";
        public const string LastNotification = "Last Notification";
        public const string NextNotification = "Next Notification";
        public const string NoMoreNotifications = "No More Notifications";
        public const string AcknowledgementType = "Acknowledgement Type";
        public const string CurrentNotificationNumber = "Current Notification Number";
        public const string EventHandlerEnabled = "Event Handler Enabled";
        public const string ProcessPerformanceData = "Process Performance Data";
        public const string ObsessOverHost = "Obsess Over Host";
        public const string ModifiedHostAttributes = "Modified Host Attributes";
        public const string EventHandler = "Event Handler";
        public const string CheckCommand = "Check Command";
        public const string NormalCheckInterval = "Normal Check Interval (min)";
        public const string RetryCheckInterval = "Retry Check Interval (min)";
        public const string CheckTimeperiodId = "Check Time Period ID";
        public const string HasBeenChecked = "Has Been Checked";
        public const string CurrentCheckAttempt = "Current Check Attempt";
        public const string LastCheck = "Last Check";
        public const string NextCheck = "Next Check";
        public const string StateType = "State Type";

        public const string ProblemAcknowledged = "Problem Acknowledged";
        public const string FlapDetectionEnabled = "Flap Detection Enabled";
        public const string PercentStateChange = "Percent State Change";
        public const string ExecutionTime = "Execution Time (sec)";
        public const string ScheduledDowntimeDepth = "Scheduled Downtime Depth";

        public const string ServiceDescription = "Service Description";
        public const string ServiceStatusCount = "Service Status Count";
        public const string ServiceStatusId = "Service Status ID";
        public const string ServiceName = "Service Name";

        public const string LastTimeOk= "Last Time OK";
        public const string LastTimeWarning = "Last Time Warning";
        public const string LastTimeCritical = "Last Time Critical";
        public const string LastTimeUnknown = "Last Time Unknown";

        public const string ObsessOverService = "Obsess Over Service";
        public const string ModifiedServiceAttributes = "Modified Service Attributes";
        
        /// <summary>
        /// The Count labels report how many items an activity returned, next to the items
        /// themselves.
        /// </summary>
        public const string StateEntryCount = "State Entry Count";

        public const string StartTime = "Start Time";
        public const string EndTime = "End Time";
        public const string StateTime = "State Time";
        public const string ObjectId = "Object ID";
        public const string ObjectType = "Object Type";
        public const string DowntimeScope = "Downtime Scope";
        public const string StateChange = "State Change";
        public const string State = "State";

        public const string LastState = "Last State";
        public const string Information = "Information";

        public const string AlertCount = "Alert Count";
        public const string AlertTime = "Alert Time";
        public const string AlertType = "Alert Type";
        public const string AlertDetails = "Alert Details";
        public const string AlertText = "Alert Text";

        public const string ScheduledDowntimeCount = "Scheduled Downtime Count";
        public const string ScheduledDowntimeId = "Scheduled Downtime ID";
        public const string DowntimeType = "Downtime Type";
        public const string EntryTime = "Entry Time";
        public const string AuthorName = "Author Name";
        public const string Comment = "Comment";
        public const string DowntimeId = "Downtime ID";
        public const string TriggeredBy = "Triggered By";
        public const string Fixed = "Fixed";
        public const string Duration = "Duration (sec)";
        public const string ScheduledStartTime = "Scheduled Start Time";
        public const string ScheduledEndTime = "Scheduled End Time";
        public const string WasStarted = "Was Started";
        public const string ActualStartTime = "Actual Start Time";
        /// <summary>
        /// This label shares a prefix with ActualStartTime but is a separate name, so each needs
        /// its own entry.
        /// </summary>
        public const string ActualStartTimeMicrosec = "Actual Start Time (microsec)";
        public const string IsPending = "Is Pending";
        public const string IsSticky = "Is Sticky";

        public const string SendNotification = "Send Notification";
        public const string PersistentComment = "Persistent Comment";

        public const string Service = "Service";
        /// <summary>
        /// Duration is split into hours and minutes here. Downtime results report Duration in
        /// seconds.
        /// </summary>
        public const string DurationHours = "Duration Hours";
        public const string DurationMinutes = "Duration Minutes";

        public const string WaitToComplete = "Wait To Complete";
        /// <summary>
        /// Both the wait timeout and the monitor interval are labelled in seconds.
        /// </summary>
        public const string WaitTimeout = "Wait Timeout (sec)";
        public const string AcknowledgementRemoved = "Acknowledgement Removed";

        public const string MonitorInterval = "Montior Interval (sec)";

        public const string HostGroupName = "Host Group Name";
        public const string ServiceGroupName = "Service Group Name";
        /// <summary>
        /// Unlike WaitTimeout, this label names the per-request timeout. The services multiply that
        /// setting by 1000 to get milliseconds.
        /// </summary>
        public const string TimeoutSeconds = "Timeout (sec)";

        public const string EntryType = "Entry Type";
        public const string EntryDetails = "Entry Details";
        public const string EntryText = "Entry Text";
        public const string LogEntryCount = "Log Entry Count";

        /// <summary>
        /// The label states minutes. Any conversion to another unit happens where the value is
        /// read.
        /// </summary>
        public const string LagToleranceMinutes = "Lag Tolerance (minutes)";
        /// <summary>
        /// Lowercase, underscore-separated names kept apart from the display labels. StartTime,
        /// EndTime, LastStateChange, HostGroupName and ServiceGroupName exist in both forms with
        /// different values, so always qualify the Internal ones.
        /// </summary>
        public class Internal
        {
            public const string StartTime = "starttime";
            public const string EndTime = "endtime";
            /// <summary>
            /// Single underscores only. For example, "last_state_change" is used as written,
            /// without encoding or case change.
            /// </summary>
            public const string LastStateChange = "last_state_change";
            public const string HostGroupName = "hostgroup_name";
            public const string ServiceGroupName = "servicegroup_name";
        }
    }
}
