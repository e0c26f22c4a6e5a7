/*
 * Labels shared by attributes and code. Because they are const, they can be used in Activity and
 * ActivityInput attributes. The same constant also serves as the key passed to
 * CommandFactory.CreateCommand and as an input name in Design, so one value drives the designer
 * text and the lookup together.
 */
namespace Evmeto.IntegrationPack.SolarWinds.Strings
{
    public static class Display
    {
        public const string IpName = "Evmeto.IntegrationPack.SolarWinds";

        /// <summary>
        /// Connection labels. SolarWindsConfig binds its ActivityInput properties to these, so
        /// editing one renames the matching configuration field.
        /// </summary>
        public const string UserName = "User Name";
        public const string Password = "Password";
        public const string ServerUrl = "Server URL";
        public const string Port = "Port";
        public const string RequestTimeoutSeconds = "Request Timeout (seconds)";
        public const string ProxyServerUrl = "Proxy Server URL";
        public const string ProxyUserName = "Proxy User Name";
        public const string ProxyPassword = "Proxy Password";
        public const string ProxyDomain = "Proxy Domain";

        /// <summary>
        /// Activity names. Each activity class uses one constant for both its Activity attribute
        /// and its command lookup, except MonitorAlertHistory, whose attribute carries its own
        /// literal. Changing a value here therefore renames the activity and changes its command
        /// key together.
        /// </summary>
        public const string AcknowledgeAlert = "Acknowledge Alert";
        public const string UnacknowledgeAlert = "Un-Acknowledge Alert";
        public const string GetAlert = "Get Alert";
        public const string GetAlertHistory = "Get Alert History";
        public const string GetNode = "Get Node";
        public const string GetEngine = "Get Engine";
        public const string CreateNode = "Create Node";
        public const string UpdateNode = "Update Node";
        public const string DeleteNode = "Delete Node";
        public const string AddPoller = "Add Poller";
        public const string GetPoller = "Get Poller";
        public const string RemovePoller = "Remove Poller";
        public const string GetTriggerObject = "Get Trigger Object";
        public const string ClearAlert = "Clear Alert";
        public const string MonitorAlert = "Monitor Alert";
        public const string MonitorAlertHistory = "Monitor Alert History";
        public const string SuppressAlert = "Suppress Alert";
        public const string ResumeAlert = "Resume Alert";
        /// <summary>
        /// Labels for activity inputs and outputs; changing the text changes the names shown in the
        /// designer.
        /// </summary>
        public const string AlertTriggerObjectId = "Alert Trigger Object ID";
        public const string AppendNote = "Append Note";
        /// <summary>
        /// SolarWindsConfig uses this both as an ActivityInput name and in AddInput, which ties the
        /// two to one string.
        /// </summary>
        public const string ConfigurationFilePath = "Configuration File Path";
        /// <summary>
        /// Labels for record count, sorting, record limit and time range inputs.
        /// </summary>
        public const string RecordCount = "Record Count";
        public const string OrderBy = "Order By";
        public const string Descending = "Descending";
        public const string RecordLimit = "Record Limit";
        public const string ActiveAlertId = "Active Alert ID";
        public const string EntityUri = "Entity URI";
        public const string StartTime = "Start Time";
        public const string EndTime = "End Time";
        public const string GetSuppressed = "Get Suppressed";
        public const string MonitorInterval = "Monitor Interval (seconds)";
        public const string ManageNode = "Manage Node";
        public const string UnmanageNode = "Un-Manage Node";
        public const string SetAlertNote = "Set Alert Note";
        public const string SetCustomProperty = "Set Custom Property";
        public const string AlertNote = "Alert Note";
        public const string NodeId = "Node ID";
        public const string NodeUri = "Node URI";
        public const string PollerUri = "Poller URI";
        public const string PollerId = "Poller ID";
        public const string Entity = "Entity";

        /// <summary>
        /// Boolean connection option bound to SolarWindsConfig.SkipCertificateValidation.
        /// </summary>
        public const string SkipCertificateValidation = "Skip Certificate Validation";
    }
}
