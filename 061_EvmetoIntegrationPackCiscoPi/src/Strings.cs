/*
 * Central string constants for the integration pack. The top-level constants hold activity and
 * configuration labels. Display holds the names users see on outputs, filters and inputs, together
 * with the allowed values for enum filters. Internal holds lowercase keys; those that also appear
 * as InternalName arguments on the data classes are identical to them. A display name and its
 * internal key must be edited as a pair: the data classes repeat both as literals in their
 * attributes, and the two do not always follow one naming pattern.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Cisco.Pi
{
    public static class Strings
    {
        /// <summary>
        /// Unlike the labels below, this identifier is dot-separated rather than spaced text.
        /// </summary>
        public const string EvmetoCiscoPiIp = "Evmeto.Cisco.Pi.IP";
        public const string CiscoPrimeInfrastructureConfiguration = "Cisco Prime Infrastructure Configuration";
        public const string GetAlarms = "Get Alarms";
        public const string GetAccessPoints = "Get Access Points";
        public const string GetDevices = "Get Devices";
        public const string GetEvents = "Get Events";
        public const string UserName = "User Name";
        public const string Password = "Password";
        public const string MonitorAlarms = "Monitor Alarms";
        public const string MonitorEvents = "Monitor Events";
        public const string Server = "Cisco Prime Infrastructure Server";
        public const string RequestTimeoutSeconds = "Request Timeout (seconds)";
        public const string MaxBatchResults = "Max Batch Results";
        public const string BatchIntervalMilliseconds = "Batch Interval (milliseconds)";
        public const string RetryIntervalSeconds = "Retry Interval (seconds)";
        public const string MaxRetryCount = "Max Retry Count";
        /// <summary>
        /// Default virtual domain name; the matching user-facing label is Display.VirtualDomain.
        /// </summary>
        public const string VirtualDomainDefault = "ROOT-DOMAIN";
        public const string ConfigurationFilePath = "Configuration File Path";
        public const string SkipCertificateValidation = "Skip Certificate Validation";

        /// <summary>
        /// Texts shown to users. Most entries equal the ActivityOutput and ActivityFilter text on
        /// Device and Event, and SortFields lists are built from these constants, so renaming one
        /// here without editing the matching attribute text makes the two disagree.
        /// </summary>
        public static class Display
        {
            public const string Id = "ID";
            public const string AdminStatus = "Admin Status";
            public const string Category = "Category";
            public const string Condition = "Condition";
            public const string Correlated = "Correlated";
            public const string Description = "Description";
            public const string DeviceName = "Device Name";
            public const string EventFoundAt = "Event Found At";
            /// <summary>
            /// Timestamp outputs come in pairs, the plain name for local time and "(UTC)" for the
            /// stored value, as the Event and Device wrappers publish them.
            /// </summary>
            public const string EventFoundAtUtc = "Event Found At (UTC)";
            public const string EventId = "Event ID";
            public const string Severity = "Severity";
            public const string Source = "Source";
            public const string Count = "Count";
            public const string DeviceGroup = "Device Group";
            public const string VirtualDomain = "Virtual Domain";
            public const string SortBy = "Sort By";
            public const string SortOrder = "Sort Order";
            public const string MaxResults = "Max Results";

            public const string CollectionDetail = "Collection Detail";
            public const string CollectionStatus = "Collection Status";
            public const string CollectionTime = "Collection Time";
            public const string CollectionTimeUtc = "Collection Time (UTC)";
            public const string CreationTime = "Creation Time";
            public const string CreationTimeUtc = "Creation Time (UTC)";
            public const string DeviceId = "Device ID";
            public const string DeviceType = "Device Type";
            public const string IpAddress = "IP Address";
            public const string MacAddress = "MAC Address";
            public const string Location = "Location";
            public const string ManagementStatus = "Management Status";
            public const string ProductFamily = "Product Family";
            public const string Reachability = "Reachability";
            public const string ReachabilityStatus = "Reachability Status";
            public const string SoftwareType = "Software Type";
            public const string SoftwareVersion = "Software Version";

            /// <summary>
            /// Acknowledged pairs with the internal key acknowledgementStatus, so display and
            /// internal constant names do not always match.
            /// </summary>
            public const string Acknowledged = "Acknowledged";
            public const string AlarmFoundAt = "Alarm Found At";
            public const string AlarmFoundAtUtc = "Alarm Found At (UTC)";
            public const string AlarmId = "Alarm ID";
            public const string LastUpdatedAt = "Last Updated At";
            public const string LastUpdatedAtUtc = "Last Updated At (UTC)";
            public const string Message = "Message";
            public const string NttyAddress = "NTTY Address";
            public const string WirelessSpecificAlarmId = "Wireless Specific Alarm ID";
            public const string Owner = "Owner";
            
            public const string MonitorInterval = "Monitor Interval";
            public const string StartTime = "Start Time";
            public const string EndTime = "End Time";
            public const string MonitorNew = "Monitor New";
            public const string MonitorUpdated = "Monitor Updated";

            public const string AccessPointName = "Access Point Name";
            public const string AccessPointType = "Access Point Type";
            public const string Model = "Model";
            public const string SerialNumber = "Serial Number";
            public const string MapLocation = "Map Location";
            public const string ManufacturerPartNrs = "Manufacturer Part Numbers";

            /// <summary>
            /// Unlike the enum option classes below, List here is a runtime IList, not a const
            /// string. Attribute arguments must be compile-time constants, so this list cannot be
            /// passed as an ActivityFilter Options value.
            /// </summary>
            public static class SortOrderOptions
            {
                public const string Ascending = "Ascending";
                public const string Descending = "Descending";

                public static IList<string> List = new List<string>()
                {
                    Ascending,
                    Descending
                };
            }

            /// <summary>
            /// Each option class keeps its values as consts and joins them into a const List, so
            /// List can be passed as an attribute argument. A value containing a comma could not be
            /// told apart from two values in the joined text. The three values here give
            /// "MAINTENANCE,MANAGED,UNMANAGED".
            /// </summary>
            public static class AdminStatusOptions
            {
                public const string Maintenance = "MAINTENANCE";
                public const string Managed = "MANAGED";
                public const string Unmanaged = "UNMANAGED";
                public const string List = Maintenance + "," + Managed + "," + Unmanaged;
            }

            /// <summary>
            /// Joins to "True,False". It uses mixed case, unlike the upper-case server values in
            /// the other option classes.
            /// </summary>
            public static class BooleanOptions
            {
                public const string True = "True";
                public const string False = "False";
                public const string List = True + "," + False;
            }

            /// <summary>
            /// Eighteen values in alphabetical order, all joined into List. A value added as a
            /// const but left out of List will not appear among the filter choices.
            /// </summary>
            public static class CollectionStatusOptions
            {
                public const string AddInitiated = "ADDINITIATED";
                public const string CollectionFailure = "COLLECTIONFAILURE";
                public const string Completed = "COMPLETED";
                public const string DeleteInProgress = "DELETEINPROGRESS";
                public const string InService = "IN_SERVICE";
                public const string InServiceMaintenance = "IN_SERVICE_MAINTENANCE";
                public const string MajorCompleted = "MAJORCOMPLETED";
                public const string MajorSynchronizing = "MAJORSYNCHRONIZING";
                public const string MinorSynchronizing = "MINORSYNCHRONIZING";
                public const string NoLicense = "NOLICENSE";
                public const string PartialCollectionFailure = "PARTIALCOLLECTIONFAILURE";
                public const string PingUnreachable = "PINGUNREACHABLE";
                public const string SnmpConnectivityFailed = "SNMPCONNECTIVITYFAILED";
                public const string SnmpUserAuthenticationFailed = "SNMPUSERAUTHENTICATIONFAILED";
                public const string SptOnly = "SPT_ONLY";
                public const string Synchronizing = "SYNCHRONIZING";
                public const string WrongCliCredentials = "WRONGCLICREDENTIALS";
                public const string WrongHttpCredentials = "WRONGHTTPCREDENTIALS";
                public const string List = AddInitiated + "," + CollectionFailure + "," + Completed + "," + DeleteInProgress + "," + InService + "," + InServiceMaintenance + "," + MajorCompleted + "," + MajorSynchronizing + "," + MinorSynchronizing + "," + NoLicense + "," + PartialCollectionFailure + "," + PingUnreachable + "," + SnmpConnectivityFailed + "," + SnmpUserAuthenticationFailed + "," + SptOnly + "," + Synchronizing + "," + WrongCliCredentials + "," + WrongHttpCredentials;
            }

            /// <summary>
            /// Sixteen values. Spellings are class-specific: InServiceMaintenance here is
            /// "INSERVICE_MAINTENANCE", while CollectionStatusOptions spells it
            /// "IN_SERVICE_MAINTENANCE", so constants must not be reused across classes.
            /// </summary>
            public static class ManagementStatusOptions
            {
                public const string AddedInitialState = "ADDED_ININITIALSTATE";
                public const string InServiceMaintenance = "INSERVICE_MAINTENANCE";
                public const string ManagedAndSynchronized = "MANAGED_AND_SYNCHRONIZED";
                public const string ManagedButAgentShuttingDown = "MANAGED_BUT_AGENTSHUTTINGDOWN";
                public const string ManagedButConflictingCredentials = "MANAGED_BUT_CONFLICTINGCREDENTIALS";
                public const string ManagedButDuplicate = "MANAGED_BUT_DUPLICATE";
                public const string ManagedButIncomplete = "MANAGED_BUT_INCOMPLETE";
                public const string ManagedButLossOfConnectivity = "MANAGED_BUT_LOSSOFCONNECTIVITY";
                public const string ManagedButNeverSynchronized = "MANAGED_BUT_NEVERSYNCHRONIZED";
                public const string ManagedButOutOfSync = "MANAGED_BUT_OUTOFSYNC";
                public const string ManagedButSynchronizing = "MANAGED_BUT_SYNCHRONIZING";
                public const string ManagedPreparingForMaintenance = "MANAGED_PREPARINGFORMAINTENANCE";
                public const string PreProvisioned = "PREPROVISIONED";
                public const string Unknown = "UNKNOWN";
                public const string Unmanaged = "UNMANAGED";
                public const string UnmanagedUnlicensed = "UNMANAGED_UNLICENSED";
                public const string List = AddedInitialState + "," + InServiceMaintenance + "," + ManagedAndSynchronized + "," + ManagedButAgentShuttingDown + "," + ManagedButConflictingCredentials + "," + ManagedButDuplicate + "," + ManagedButIncomplete + "," + ManagedButLossOfConnectivity + "," + ManagedButNeverSynchronized + "," + ManagedButOutOfSync + "," + ManagedButSynchronizing + "," + ManagedPreparingForMaintenance + "," + PreProvisioned + "," + Unknown + "," + Unmanaged + "," + UnmanagedUnlicensed;
            }

            /// <summary>
            /// Seven values. PingUnreachable here is "PING_UNREACHABLE", while
            /// CollectionStatusOptions uses "PINGUNREACHABLE" for its constant of the same name.
            /// </summary>
            public static class ReachabilityOptions
            {
                public const string AgentUnloaded = "AGENT_UNLOADED";
                public const string AgentUnreachable = "AGENT_UNREACHABLE";
                public const string PingReachable = "PING_REACHABLE";
                public const string PingUnreachable = "PING_UNREACHABLE";
                public const string Reachable = "REACHABLE";
                public const string Unknown = "UNKNOWN";
                public const string Unreachable = "UNREACHABLE";
                public const string List = AgentUnloaded + "," + AgentUnreachable + "," + PingReachable + "," + PingUnreachable + "," + Reachable + "," + Unknown + "," + Unreachable;
            }

            /// <summary>
            /// Six severity values, used as the choices of the Event Severity filter.
            /// </summary>
            public static class SeverityOptions
            {
                public const string Cleared = "CLEARED";
                public const string Critical = "CRITICAL";
                public const string Information = "INFORMATION";
                public const string Major = "MAJOR";
                public const string Minor = "MINOR";
                public const string Warning = "WARNING";
                public const string List = Cleared + "," + Critical + "," + Information + "," + Major + "," + Minor + "," + Warning;
            }
        }

        /// <summary>
        /// Lowercase keys that correspond to the display names above. Most follow the display name
        /// in camel case, but several do not, so each key should be taken from its constant and not
        /// derived from the display text.
        /// </summary>
        public static class Internal
        {
            public const string Id = "id";
            public const string AdminStatus = "adminStatus";
            public const string Category = "category";
            public const string Condition = "condition";
            public const string Correlated = "correlated";
            public const string Description = "description";
            public const string DeviceName = "deviceName";
            public const string EventFoundAt = "eventFoundAt";
            public const string EventId = "eventId";
            public const string Severity = "severity";
            public const string Source = "source";
            public const string QueryResponse = "queryResponse";
            public const string First = "first";
            public const string Last = "last";
            public const string Count = "count";
            public const string Message = "message";
            /// <summary>
            /// The keys from here through CtxDomain begin with a dot or underscore and are not
            /// InternalName values of any shown data class.
            /// </summary>
            public const string Full = ".full";
            public const string CaseSensitive = ".case_sensitive";
            public const string MaxResults = ".maxResults";
            public const string FirstResult = ".firstResult";
            public const string Group = ".group";
            public const string Sort = ".sort";
            public const string CtxDomain = "_ctx.domain";
            public const string CollectionDetail = "collectionDetail";
            public const string CollectionStatus = "collectionStatus";
            public const string CollectionTime = "collectionTime";
            public const string CreationTime = "creationTime";
            public const string DeviceId = "deviceId";
            public const string DeviceType = "deviceType";
            public const string IpAddress = "ipAddress";
            public const string MacAddress = "macAddress";
            public const string Location = "location";
            public const string ManagementStatus = "managementStatus";
            public const string ProductFamily = "productFamily";
            public const string Reachability = "reachability";
            public const string ReachabilityStatus = "reachabilityStatus";
            public const string SoftwareType = "softwareType";
            public const string SoftwareVersion = "softwareVersion";
            public const string Value = "value";
            public const string AcknowledgementStatus = "acknowledgementStatus";
            public const string AlarmFoundAt = "alarmFoundAt";
            public const string AlarmId = "alarmId";
            public const string LastUpdatedAt = "lastUpdatedAt";
            /// <summary>
            /// This key does not follow from its display name "NTTY Address", so keep both
            /// constants when editing either.
            /// </summary>
            public const string NttyAddress = "nttyaddrss7_address";
            public const string WirelessSpecificAlarmId = "wirelessSpecificAlarmId";
            /// <summary>
            /// Keys ending in "DTO", one for each of the four record kinds that ICiscoPiService
            /// returns.
            /// </summary>
            public const string AlarmsDto = "alarmsDTO";
            public const string EventsDto = "eventsDTO";
            public const string DevicesDto = "devicesDTO";
            public const string AccessPointDetailsDto = "accessPointDetailsDTO";
            public const string Owner = "owner";

            /// <summary>
            /// The access-point name maps to the short key "name" and the type to "apType", not to
            /// forms built from their display names.
            /// </summary>
            public const string AccessPointName = "name";
            public const string AccessPointType = "apType";
            public const string Model = "model";
            public const string SerialNumber = "serialNumber";
            public const string MapLocation = "mapLocation";
            /// <summary>
            /// Same key as the InternalName on Device.ManufacturerPartNrs, whose value
            /// ManufacturerPartNrsJsonConverter keeps as raw JSON text.
            /// </summary>
            public const string ManufacturerPartNrs = "manufacturerPartNrs";
        }
    }
}
