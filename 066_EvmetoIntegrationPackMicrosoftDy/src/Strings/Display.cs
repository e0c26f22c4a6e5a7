/*
 * Fixed display text for the pack's operation names, input and output labels and option values,
 * kept as constants so every place that needs a label uses identical text. Two members are not
 * plain constants: ReservedOrchestratorOutputs builds a list of names, and AttachmentSaveOptions
 * groups three option strings together with a list of them.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Strings
{
    public static class Display
    {
        /// <summary>
        /// Same text as the namespace these files declare.
        /// </summary>
        public const string IpName = "Evmeto.IntegrationPack.Microsoft.Dynamics";
        /// <summary>
        /// Operation names for record, attachment and request handling.
        /// </summary>
        public const string CreateRecord = "Create Record";
        public const string DeleteRecord = "Delete Record";
        public const string UpdateRecord = "Update Record";
        public const string GetRecord = "Get Record";
        public const string MonitorRecord = "Monitor Record";
        public const string GetAttachment = "Get Attachment";
        public const string CreateAttachment = "Create Attachment";
        public const string ExecuteRequest = "Execute Request";
        /// <summary>
        /// Labels for connection settings: service addresses, organization name and credentials.
        /// </summary>
        public const string DiscoveryServiceUrl = "Discovery Service URL";
        public const string ServiceUrl = "Service URL";
        public const string OrganizationUniqueName = "Organization Unique Name";
        public const string UserName = "User Name";
        public const string Password = "Password";
        public const string ClientId = "Client ID";
        public const string ClientSecret = "Client Secret";

        public const string Name = "Name";
        public const string PublishAllFields = "Publish All Fields";

        /// <summary>
        /// Same text as the literal RecordPublisher uses for its count output, so the two must
        /// change together.
        /// </summary>
        public const string NumberOfRecords = "Number of Records";
        public const string OrderBy = "Order By";
        public const string Descending = "Descending";

        public const string RecordLimit = "Record Limit";
        public const string MonitorNew = "Monitor New Records";
        public const string MonitorUpdated = "Monitor Updated Records";
        public const string MonitorInterval = "Monitor Interval (seconds)";

        public const string EntityType = "Entity Type";
        public const string Request = "Request";
        public const string ConfigurationFilePath = "Configuration File Path";

        public const string Note = "Note";
        public const string DownloadFolder = "Download Folder";
        public const string AttachmentPath = "Attachment Path";
        public const string IfAttachmentExists = "If Attachment Exists";
        public const string FilePath = "File Path";
        public const string MimeType = "Mime Type";
        public const string Regarding = "Regarding";
        /// <summary>
        /// Equals what AttributeInputDesigner.RefTypeInputName returns for an attribute whose
        /// display name is "Regarding".
        /// </summary>
        public const string RegardingType = "Regarding <Type>";
        public const string Title = "Title";
        public const string Description = "Description";
        public const string Case = "Case";
        public const string ResolutionStatus = "Resolution Status";
        public const string Resolution = "Resolution";
        public const string BillableTimeMinutes = "Billable Time (minutes)";
        public const string Remarks = "Remarks";
        public const string Status = "Status";
        /// <summary>
        /// Labels that pair an entity display name with its logical name in brackets.
        /// </summary>
        public const string Account = "Account [account]";
        public const string CaseIncident = "Case [incident]";
        public const string Contact= "Contact [contact]";
        public const string User= "User [systemuser]";
        public const string Cancel = "Cancel";
        public const string Reactivate = "Reactivate";
        public const string Resolve = "Resolve";
        public const string CheckStateTransition = "Check State Transition";
        public const string NewStatus = "New Status";
        public const string NewStatusReason = "New Status Reason";
        public const string ValidStateTransition = "Valid State Transition";
        public const string GetTotalTime = "Get Total Time (minutes)";
        public const string TotalTime = "Total Time (minutes)";

        /// <summary>
        /// Each get builds a new list of 33 names, so a caller can change its copy without
        /// affecting later callers; Contains on it compares case-sensitively.
        /// </summary>
        public static ICollection<string> ReservedOrchestratorOutputs
        {
            get
            {
                return new List<string> { "Activity ID", "Activity Process ID", "Activity duration", "Activity end time (day)", "Activity end time (hours)", "Activity end time (minutes)", "Activity end time (month)", "Activity end time (seconds)", "Activity end time (weekday)", "Activity end time (year)", "Activity end time in UTC (day)", "Activity end time in UTC (hours)", "Activity end time in UTC (minutes)", "Activity end time in UTC (month)", "Activity end time in UTC (seconds)", "Activity end time in UTC (weekday)", "Activity end time in UTC (year)", "Activity end time in UTC", "Activity end time", "Activity name", "Activity start time in UTC", "Activity start time", "Activity status", "Activity type", "Error summary text", "Loop: Delay between attempts", "Loop: Enabled", "Loop: Loop error message", "Loop: Number of attempts", "Loop: Total duration", "Runbook Process ID", "Runbook Server name", "Runbook name" };
            }
        }

        public static class AttachmentSaveOptions
        {
            public const string Rename = "Rename";
            public const string Overwrite = "Overwrite";
            public const string Ignore = "Ignore";

            /// <summary>
            /// Unlike ReservedOrchestratorOutputs, this array is created once and shared, and holds
            /// the three values in the order Rename, Overwrite, Ignore.
            /// </summary>
            public static IEnumerable<string> List = new[] { Rename, Overwrite, Ignore };
        }
    }
}
