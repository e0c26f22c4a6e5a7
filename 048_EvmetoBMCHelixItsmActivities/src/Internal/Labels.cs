/*
 * Gathers fixed display strings in one static class, grouped by comments into verbs, parameter
 * names, monitor settings and query options, followed by ungrouped labels for search, attachments
 * and file download choices. Every member is a public const string with no logic, so the class
 * holds data only and never changes at run time.
 */
namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    /// <summary>
    /// Because these are const fields, the compiler copies each value into any code that reads it,
    /// so code compiled separately against this class keeps the old text after a value changes here
    /// until that code is rebuilt.
    /// </summary>
    public static class Labels
    {
        // Verbs
        public const string CreateRequest = "Create Request";
        public const string DeleteRequest = "Delete Request";
        public const string GetRequests = "Get Requests";
        public const string MonitorRequests = "Monitor Requests";
        public const string AdvancedSearch = "Advanced Search";
        public const string UpdateRequest = "Update Request";
        public const string UploadAttachment = "Upload Attachment";
        public const string DownloadAttachment = "Download Attachment";

        // Parameters
        public const string Configuration = "BMC Helix ITSM";
        public const string ServerUrl = "Helix ITSM Server";
        public const string Username = "Username";
        public const string Password = "Password";
        public const string Authentication = "Authentication";
        public const string ShowDisplayOnly = "Show Display-Only Fields";
        public const string AccessTokenLifetime = "Access Token Lifetime";
        public const string ProxyServer = "Proxy Server";
        public const string ProxyServerUsername = "Proxy Server Username";
        public const string ProxyServerPassword = "Proxy Server Password";
        public const string UseFieldLabelsByDefault = "Use Field Labels by Default";
        public const string DefaultLimit = "Default Limit";
        public const string DisableCertificateValidation = "Disable Certificate Validation";
        public const string IncludeStackTraceWithErrors = "Include Stack Trace with Errors";
        public const string UseLegacyRestApi = "Use Legacy REST API";
        public const string HelixApiVersion1 = "BMC Remedy ITSM";
        /// <summary>
        /// HelixApiVersion10 holds the same text as Configuration, so a comparison by value cannot
        /// tell the two labels apart.
        /// </summary>
        public const string HelixApiVersion10 = "BMC Helix ITSM";
        /// <summary>
        /// The concatenation is evaluated at compile time and yields the single string "BMC Remedy
        /// ITSM,BMC Helix ITSM", with a comma and no space between the two version labels.
        /// </summary>
        public const string HelixApiVersions = HelixApiVersion1 + "," + HelixApiVersion10;

        public const string UseFieldLabels = "Use Field Labels";
        public const string HelixForm = "Helix ITSM Form";
        public const string RemedyForm = "Remedy Form";
        public const string RequestId = "Request ID";
        public const string RequestCount = "Request Count";
        public const string FileName = "File Name";
        public const string ContentType = "Content-Type";
        
        // Monitor
        public const string MonitorNew = "Monitor New Requests";
        public const string MonitorUpdated = "Monitor Updated Requests";
        public const string MonitorInterval = "Monitor Interval (seconds)";

        // Query
        public const string SortField = "Order By";
        public const string OldOffset = "Starting At";
        public const string Offset = "Offset";
        public const string OldLimit = "Maximum Requests";
        public const string Limit = "Limit";
        public const string AscendingOrder = "Ascending Order";

        public const string SearchBy = "Search By";
        public const string SearchByFilters = "Filters";
        /// <summary>
        /// SearchById has the same text as RequestId, so both produce identical visible labels.
        /// </summary>
        public const string SearchById = "Request ID";
        public const string Fields = "Fields to Include";
        public const string QueryText = "Search Criteria";
        
        public const string AttachmentField = "Remedy Field";
        public const string FilePath = "File Path";
        public const string DownloadFolder = "Download Folder";
        public const string DownloadOptions = "If File Exists";

        public const string Skip = "Skip";
        public const string Overwrite = "Overwrite";
        public const string CreateUniqueName = "Create a file with unique name";

        public const string Downloaded = "Downloaded";
    }
}
