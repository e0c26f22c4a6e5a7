/*
 * Collects the text the integration uses: license constants, option lists for the event slots and
 * for many other enumerated fields, and two nested classes of labels, one for connection settings
 * and one for activities. The option lists are object arrays whose string values repeat the
 * constants in the Bem*Options classes in the same order, so changing a code in one place means
 * changing it by hand in the other. The nested Configuration and Activity classes hold constants
 * in the same way as the outer class.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    /// <summary>
    /// Defines all strings that appear in the activities and runbook
    /// designer, and the suffix of the license file
    /// </summary>
    public sealed class Strings
    {
        public const string LicenseFile = "IntegrationPackforBMCEnterpriseEventManager.kal";
        public const string ProductKey = "9DAA230A-16C4-4143-B1EE-CD1D2E04C863";

        /// <summary>
        /// Private so the class is never instantiated; its members are all static or const.
        /// </summary>
        private Strings()
        {
        }

        /// <summary>
        /// Ordered from least to most severe, as in BemEventSeverityOptions: index 0 is UNKNOWN and
        /// index 6 is CRITICAL.
        /// </summary>
        public static object[] EventSeverityOptions = {
            "UNKNOWN",
            "OK",
            "INFO",
            "WARNING",
            "MINOR",
            "MAJOR",
            "CRITICAL"
        };

        /// <summary>
        /// Ordered from lowest to highest priority, so index 0 holds PRIORITY_5 and index 4 holds
        /// PRIORITY_1, matching BemEventPriorityOptions.Lowest through Highest.
        /// </summary>
        public static object[] EventPriorityOptions = {
            "PRIORITY_5",
            "PRIORITY_4",
            "PRIORITY_3",
            "PRIORITY_2",
            "PRIORITY_1"
        };

        /// <summary>
        /// Same five codes as BemEventStatusOptions, including the short ACK form for acknowledged.
        /// </summary>
        public static object[] StatusOptions = {
            "OPEN",
            "ACK",
            "ASSIGNED",
            "CLOSED",
            "BLACKOUT"
        };

        /// <summary>
        /// Thirteen category codes in the same order as the BemEventCategoryOptions constants.
        /// </summary>
        public static object[] EventCategoryOptions = {
            "SLA_MANAGEMENT",
            "CAPACITY_MANAGEMENT",
            "SERVICE_CONTINUITY_MANAGEMENT",
            "AVAILABILITY_MANAGEMENT",
            "INCIDENT_MANAGEMENT",
            "CONFIGURATION_MANAGEMENT",
            "RELEASE_MANAGEMENT",
            "PROBLEM_MANAGEMENT",
            "CHANGE_MANAGEMENT",
            "OPERATIONS_MANAGEMENT",
            "SECURITY_MANAGEMENT",
            "FINANCIAL_MANAGEMENT",
            "SERVICE_DESK_MANAGEMENT"
        };

        public static object[] EventSubcategoryOptions = {
            "OTHER",
            "APPLICATION",
            "DATABASE",
            "NETWORK",
            "SYSTEM",
            "USER_TRANSACTIONS"
        };

        public static object[] SmcImpactOptions = {
            "NOT_ELECTED",
            "ELECTED",
            "NON_ELECTABLE",
            "ATTACHED",
            "IMPACTING"
        };

        public static object[] YesNoOptions = {
            "NO",
            "YES"
        };

        /// <summary>
        /// This list and SimNotificationStatusOptions hold the same nine codes in the same order;
        /// IMPACTED and UNAVAILABLE appear here but not in the event severity list.
        /// </summary>
        public static object[] McSmComponentStatusOptions = {
            "NONE",
            "BLACKOUT",
            "UNKNOWN",
            "OK",
            "INFO",
            "WARNING",
            "MINOR",
            "IMPACTED",
            "UNAVAILABLE"
        };

        public static object[] SimNotificationStatusOptions = {
            "NONE",
            "BLACKOUT",
            "UNKNOWN",
            "OK",
            "INFO",
            "WARNING",
            "MINOR",
            "IMPACTED",
            "UNAVAILABLE"
        };

        /// <summary>
        /// Upper-case FALSE and TRUE, distinct from the NO and YES codes of YesNoOptions.
        /// </summary>
        public static object[] BooleanOptions = {
            "FALSE",
            "TRUE"
        };

        public static object[] BaselineOptions = {
            "HOURLY",
            "DAILY",
            "WEEKLY",
            "MONTHLY",
            "NO",
            "ALL",
            "HOURLY_DAILY"
        };

        public static object[] McSmShadowRequestOpOptions = {
            "ADD",
            "REM"
        };

        /// <summary>
        /// Unlike most lists here, these entries are mixed-case phrases with spaces rather than
        /// upper-case codes.
        /// </summary>
        public static object[] McSmSlmAgreementTypeOptions = {
            "Service Level Agreement",
            "Operational Level Agreement",
            "Underpinning Contract"
        };

        public static object[] SimCoFunctionNotificationOptions = {
            "HIGHEST_VAL",
            "SELF_PREFERRED"
        };

        public static object[] SimNotificationYesNoOptions = {
            "NO",
            "YES",
            ""
        };

        /// <summary>
        /// This is here to provide a placeholder for SIM published 
        /// notifications
        /// </summary>
        public static object[] SimNotificationPriorityOptions = {
            "PRIORITY_5",
            "PRIORITY_4",
            "PRIORITY_3",
            "PRIORITY_2",
            "PRIORITY_1"
        };

        public static object[] SimNotificationScheduleStatusOptions = {
            "IN",
            "OUT"
        };

        /// <summary>
        /// Mixed case like McSmSlmAgreementTypeOptions, running from the shortest review period to
        /// the longest.
        /// </summary>
        public static object[] McSmSlmReviewFrequencyOptions = {
            "Daily",
            "Weekly",
            "Monthly",
            "Quarterly",
            "Yearly"
        };

        public static object[] McSmSlmSlaStatusOptions = {
            "NO_SLAS",
            "COMPLIANT",
            "AT_RISK",
            "BREACHED"
        };

        /// <summary>
        /// The last entry, z/OS, is in lower case with a slash, so any comparison against it must
        /// match that spelling exactly.
        /// </summary>
        public static object[] AdminOsClassOptions = {
            "UNKNOWN",
            "WINDOWS",
            "SOLARIS",
            "AIX",
            "LINUX",
            "HPUX",
            "z/OS"
        };

        public static object[] AdminRolesOptions = {
            "NONE",
            "STANDALONE",
            "PRIMARY",
            "FAILOVER"
        };

        public static object[] AdminCellTypeOptions = {
            "NOT_APPLICABLE",
            "EVENT_MANAGEMENT",
            "SERVICE_IMPACT_MANGAEMENT",
            "IMPACT_ADMIN_CELL",
            "BMC_INTEGRATION_CELL"
        };

        public static object[] AdminUnregisterTypesOptions = {
            "TEMP",
            "PERMANENTLY"
        };

        public static object[] AdminRunStatesOptions = {
            "STATE_UNKNOWN",
            "STATE_STARTED",
            "STATE_STOPPED",
            "STATE_STANDBY",
            "STATE_PAUSED",
            "STATE_UNAVAILABLE",
            "STATE_ACTIVE"
        };

        public static object[] IpsResultOptions = {
            "UNK",
            "SCS",
            "FLR",
            "NAK"
        };

        public static object[] PublishTypeOptions = {
            "INIT",
            "PUBLISH",
            "PUBLISH_SELECTED",
            "DIRECT",
            "OTHER",
            "CELL_PUBLISH"
        };

        public static object[] CellPublishTypeOptions = {
            "N/A",
            "TO_CMDB",
            "TO_SIM"
        };

        public static object[] ClassinfoTypeOptions = {
            "VALIDATION",
            "EXPORT",
            "OTHER"
        };

        public static object[] EnvTypeOptions = {
            "OPEN",
            "INIT",
            "SET",
            "CLOSE"
        };

        /// <summary>
        /// The only list in lower case, so its values have to be compared with that casing.
        /// </summary>
        public static object[] SnmpEnumPeParameterStateOptions = {
            "ok",
            "warning",
            "noncriticalalarm",
            "criticalalarm"
        };

        public static object[] SuppressModeOptions = {
            "NORMAL",
            "WAIT",
            "SUPPRESSED",
            "UNSUPPRESSED_WAIT",
            "SUPPRESSED"
        };

        public static object[] SuppressTypeOptions = {
            "NONE",
            "PRIMARY",
            "SECONDARY",
            "BOTH",
            "IGNORE"
        };

        /// <summary>
        /// A subset of the severity codes, limited to MINOR, MAJOR and CRITICAL.
        /// </summary>
        public static object[] PredictedSeverityOptions = {
            "MINOR",
            "MAJOR",
            "CRITICAL"
        };

        /// <summary>
        /// Runs from VERBOSE to FATAL, with ALL added after the levels.
        /// </summary>
        public static object[] McLogLevelOptions = {
            "VERBOSE",
            "INFORM",
            "WARNING",
            "ERROR",
            "FATAL",
            "ALL"
        };

        public static object[] McConfigCategoryOptions = {
            "DIR",
            "TRACE",
            "CONF",
            "COLLECT",
            "KB",
            "DATA",
            "CELL"
        };

        //Consolidating so can be used for both Event and Core Event.
        // No overhead over having these separate
        public sealed class Configuration
        {
            // CONFIGURATION
            public const string ConnectionConfiguration = "Connection Configuration";

            public const string Host = "Enterprise Manager Host";
            public const string Port = "Enterprise Manager Port";
            public const string PrimaryCellName = "Primary Cell Name";
            public const string BackupCellName = "Backup Cell Name";
            /// <summary>
            /// The units in these labels say how the numbers are read: seconds for the retry delay
            /// and for the cell response and query timeouts, minutes for the web service timeout.
            /// Code that converts these settings must use the same units.
            /// </summary>
            public const string RetryDelay = "Retry Delay (seconds)";
            public const string WebServiceTimeout = "Web Service Timeout (minutes)";
            public const string CellResponseTimeout = "Cell Response Timeout (seconds)";
            public const string QueryTimeout = "Query Timeout (seconds)";
            /// <summary>
            /// Protocol is the label for the setting whose choices are the Http and Https values
            /// below.
            /// </summary>
            public const string Protocol = "Protocol";
            public const string Http = "HTTP";
            public const string Https = "HTTPS";
            public const string SkipCertificateValidation = "Skip Certificate Validation";
        }

        // ACTIVITIES
        public sealed class Activity
        {
            /// <summary>
            /// This is label text, while EventClassEvent and EventClassCoreEvent below are class
            /// name values rather than display text.
            /// </summary>
            public const string EventClass = "Event Class";

            public const string EventClassEvent = @"EVENT";
            public const string EventClassCoreEvent = @"CORE_EVENT";

            public const string ExecCellName = "Execution Cell Name";

            public const string CreateEvent = "Create Event";
            public const string UpdateEvent = "Update Event";
            public const string SetEventStatus = "Set Event Status";
            public const string GetEvent = "Get Event";

            public const string Events = "Events";
            public const string EventCount = "Event Count";

            /// <summary>
            /// This is the same key that BemEvent.ToDictionary seeds into every result dictionary,
            /// so the two spellings must stay identical.
            /// </summary>
            public const string ClassName = "ClassName";

            public const string MonitorEvent = "Monitor Event";
            public const string MonitorNewEvents = "Monitor New Events";
            public const string MonitorUpdatedEvents = "Monitor Updated Events";
            public const string MonitorInterval = "Monitor Interval (seconds)";


            /// <summary>
            /// These brackets match the "[{0}]" format BemEvent.ToDictionary uses when it joins
            /// array slot values; for example, values a and b become [a,b].
            /// </summary>
            public const string ListDelimiterStart = "[";
            public const string ListDelimiterEnd = "]";
        }
    }
}
