/*
 * Holds the constant text the pack uses for activity names, input, output and filter labels, and
 * its identifiers. Attributes take these constants as the labels shown in Orchestrator, and
 * activities pass command names to CommandFactory, so editing a value renames a field or changes a
 * lookup key. Some constants serve several places: Username labels both a configuration input and
 * a user output, and ResourceId labels outputs of both alerts and resources.
 */
using System;

namespace Evmeto.IntegrationPack.Vmware.Vrops
{
    public static class Strings
    {
        /// <summary>
        /// Name of the integration pack.
        /// </summary>
        public const string IntegrationName = "Evmeto.Vmware.Vrops.IP";

        public const string VmwareVropsConfiguration = "VMware vROps Configuration";

        /// <summary>
        /// IpGuid and the two product keys are opaque GUID strings, kept exactly as written.
        /// </summary>
        public const string IpGuid = "47B1325D-3906-4BD9-A760-5B9857F7E51A";
        public const string ProductKeyX64 = "A2C4E578-2BB3-4464-B801-93F7FCB613C7";
        public const string ProductKeyX86 = "84A343C4-1D58-4171-A905-60C8B18585F2";

        public const string ServerUrl = "Server URL";
        public const string Username = "Username";
        public const string Password = "Password";
        public const string SkipCertificateValidation = "Skip Certificate Validation";

        /// <summary>
        /// Command and activity names. AssignAlert and SuspendAlert are passed to CommandFactory
        /// and must stay equal to the literal names in the Activity attributes.
        /// </summary>
        public const string AddAlertNote = "Add Alert Note";
        public const string CancelAlert = "Cancel Alert";
        public const string SuspendAlert = "Suspend Alert";
        public const string AssignAlert = "Assign Alert";
        public const string ReleaseAlertOwner = "Release Alert Ownership";
        public const string GetAlert = "Get Alert";
        public const string GetResource = "Get Resource";
        public const string GetUser = "Get User";
        public const string MonitorAlert = "Monitor Alert";


        /// <summary>
        /// Alert field labels serve as output names and, for several fields, as filter names.
        /// AlertDefinition labels both the AlertDefinitionName output and the AlertName filter.
        /// </summary>
        public const string AlertId = "Alert ID";
        public const string AlertDefinitionId = "Alert Definition ID";
        public const string AlertDefinition = "Alert Definition";
        public const string AlertImpact = "Alert Impact";
        public const string AlertLevel = "Alert Level";
        public const string CancelTimeUtc = "Cancel Time UTC";
        public const string ControlState = "Control State";
        public const string OwnerId = "Owner ID";
        public const string OwnerName = "Owner Name";
        public const string ResourceId = "Resource ID";
        public const string StartTimeUtc = "Start Time UTC";
        public const string Status = "Status";
        public const string Subtype = "Subtype";
        public const string SuspendUntilTimeUtc = "Suspend Until Time UTC";
        public const string Type = "Type";
        public const string UpdateTimeUtc = "Update Time UTC";

        public const string AlertCount = "Alert Count";

        public const string ResourceCount = "Resource Count";

        public const string UserCount = "User Count";

        public const string AdapterKindKey = "Adapter Kind Key";

        public const string Description = "Description";

        public const string ResourceName = "Resource Name";

        public const string ResourceKindKey = "Resource Kind Key";

        public const string UserId = "User ID";

        public const string RoleName = "Role Name";

        public const string RoleNames = "Role Names";

        public const string DistinguishedName = "Distinguished Name";

        public const string EmailAddress = "Email Address";

        public const string FirstName = "First Name";

        public const string LastName = "Last Name";

        public const string Note = "Note";

        public const string AlertNoteId = "Alert Note ID";

        public const string Minutes = "Minutes";

        public const string MonitorIntervalSec = "Monitor Interval (sec)";

        /// <summary>
        /// Label of the boolean filter on alerts.
        /// </summary>
        public const string ActiveOnly = "Active Only";

        public const string Limit = "Limit";

        public const string Adapter = "Adapter";

        public const string ResourceType = "Resource Type";

        public const string ResourceMor = "Resource MOR";

        public const string ResourceInstanceUuid = "Resource Instance UUID";

        public const string VcenterId = "vCenter ID";

        public const string Health = "Health";

        public const string HealthValue = "Health Value";

        /// <summary>
        /// Option lists are single comma-separated strings. Bool gives the two choices of the
        /// ActiveOnly filter.
        /// </summary>
        public static class FilterOptions
        {
            public const string Bool = "True,False";
        }
    }
}
