/*
 * Labels that double as keys for activity inputs, outputs and filters. The same string declares an
 * input or output, through attributes or the designer, and later fetches its value through ValueOf
 * or GetValue, so lookup needs an exact, case-sensitive match. Changing a value therefore changes
 * both the label users see and the key code reads, and every place that uses the constant follows
 * along. Several constant names differ from their labels, so search by the constant, not by the
 * visible text.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public static class Names
    {
        public const string ServiceNowUrl = "ServiceNow URL";
        public const string ServiceNowUser = "User Name";
        /// <summary>
        /// Paired with the other credential labels that ServiceNowConfig marks as password
        /// protected.
        /// </summary>
        public const string ServiceNowPassword = "Password";
        
        public const string UserDateFormat = "User Date Format";
        public const string UserTimeFormat = "User Time Format";

        public const string ClientSecret = "Client Secret";
        public const string ClientId = "Client ID";
        public const string AuthorizationUrl = "Authorization URL";
        /// <summary>
        /// ServiceNowConfig binds its AuthorizationUrl property to this label rather than to
        /// AuthorizationUrl above.
        /// </summary>
        public const string AccessTokenUrl = "Access Token URL";

        public const string RefreshToken = "Refresh Token";

        /// <summary>
        /// The same text is also written as a literal on MonitorRecordActivity's Table Name output.
        /// </summary>
        public const string ServiceNowTable = "Table Name";

        public const string UseImportSets = "Use Import Sets";

        public const string ImportSet = "Import Set";
        public const string ImportSetId = "Import Set ID";

        public const string SearchBy = "Search By";

        /// <summary>
        /// Used as both the input and the output label on the monitor activity.
        /// </summary>
        public const string MonitorInterval = "Monitor Interval";
        public const string NewRecords = "Monitor New Records";
        public const string UpdatedRecords = "Monitor Updated Records";

        public const string AttachmentCount = "Attachment Count";
        public const string CreatedBy = "Created By";
        public const string CreatedOn = "Created On";

        public const string FilePath = "File Path";
        public const string FileName = "File Name";
        public const string FileSize = "File Size (bytes)";

        public const string UpdatedBy = "Updated By";
        public const string UpdatedOn = "Updated On";

        public const string AttachmentSysId = "Attachment Sys ID";
        public const string RecordSysId = "Record Sys ID";        

        /// <summary>
        /// Note the lower-case wording; keys must match this exact text.
        /// </summary>
        public const string ServiceNowTimeZone = "System time zone";

        public const string ProxyServerUrl = "Proxy Server URL";
        public const string ProxyUserName = "Proxy User Name";
        public const string ProxyPassword = "Proxy Password";
        public const string ProxyDomain = "Proxy Domain";

        public const string ContentType = "Content Type";
        public const string TargetTable = "Target Table";
        public const string SysId = "Sys ID";
        public const string TargetRecordSysId = "Target Record Sys ID";
        public const string Attachment = "Attachment";
        public const string DestinationFolder = "Destination Folder";
        public const string FileMask = "File Mask";
        /// <summary>
        /// Lower-case "count" differs from the activity's own output description wording, but this
        /// string is the key.
        /// </summary>
        public const string RecordCount = "Record count";
        public const string EncodedQuery = "Encoded Query";
        /// <summary>
        /// The constant is Limit but the label users see is Record Limit.
        /// </summary>
        public const string Limit = "Record Limit";
        /// <summary>
        /// FirstRow appears to users as First Record.
        /// </summary>
        public const string FirstRow = "First Record";
        public const string OrderBy = "Order By";
        public const string AscendingOrder = "Ascending Order";
        public const string DisplayName = "Display Name";
        public const string DisplayValue = "Display Value";
        public const string ImportStatus = "Import Status";
        public const string ImportStatusMessage = "Import Status Message";
        public const string TransformMap = "Transform Map";

        /// <summary>
        /// Read by ServiceNowConfig, where it defaults to false.
        /// </summary>
        public const string SkipCertificateValidation = "Skip Certificate Validation";
    }
}
