namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Name of common parameters across tasks.
    /// </summary>
    public static class Names
    {
        /// <summary>
        /// The monitor interval in seconds
        /// </summary>
        public const string MonitorInterval = "Monitor Interval";

        /// <summary>
        /// True if new records should be published
        /// </summary>
        public const string NewRecords = "Monitor New Records";

        /// <summary>
        /// True if updated records should be published
        /// </summary>
        public const string UpdatedRecords = "Monitor Updated Records";

        /// <summary>
        /// The server URL
        /// </summary>
        public const string ServiceNowServer = "ServiceNow URL";

        /// <summary>
        /// The user name.
        /// </summary>
        public const string ServiceNowUser = "User Name";

        /// <summary>
        /// The password.
        /// </summary>
        public const string ServiceNowPassword = "Password";

        /// <summary>
        /// The table name.
        /// </summary>
        public const string ServiceNowTable = "Table Name";

        /// <summary>
        /// True if import sets should be used.
        /// </summary>
        public const string UseImportSets = "Use Import Sets";

        /// <summary>
        /// The import set.
        /// </summary>
        public const string ImportSet = "Import Set";

        /// <summary>
        /// The ServiceNow domain.
        /// </summary>
        public const string ServiceNowDomain = "ServiceNow Domain";

        /// <summary>
        /// The attachment count
        /// </summary>
        public const string AttachmentCount = "Attachment Count";

        /// <summary>
        /// The creator
        /// </summary>
        public const string CreatedBy = "Created By";

        /// <summary>
        /// The creation date
        /// </summary>
        public const string CreatedOn = "Created On";

        /// <summary>
        /// The file path
        /// </summary>
        public const string FilePath = "File Path";

        /// <summary>
        /// The file name
        /// </summary>
        public const string FileName = "File Name";

        /// <summary>
        /// The size
        /// </summary>
        public const string FileSize = "File Size (bytes)";

        /// <summary>
        /// The updater
        /// </summary>
        public const string UpdatedBy = "Updated By";

        /// <summary>
        /// The update date
        /// </summary>
        public const string UpdatedOn = "Updated On";

        /// <summary>
        /// The server TimeZone
        /// </summary>
        public const string ServiceNowTimeZone = "System time zone";

        /// <summary>
        /// The proxy server
        /// </summary>
        public const string ProxyServer = "Proxy Address";

        /// <summary>
        /// The proxy user name
        /// </summary>
        public const string ProxyUserName = "Proxy User Name";

        /// <summary>
        /// The proxy password
        /// </summary>
        public const string ProxyPassword = "Proxy Password";

        /// <summary>
        /// The proxy domain
        /// </summary>
        public const string ProxyDomain = "Proxy Domain";

        /// <summary>
        /// The WsSecurity 
        /// </summary>
        public const string WsSecurity = "WS-Security";

        /// <summary>
        /// The certificate path
        /// </summary>
        public const string CertificatePath = "Certificate Path";

        /// <summary>
        /// The certificate password
        /// </summary>
        public const string CertificatePassword = "Certificate Password";

        /// <summary>
        /// The runbook date/time format
        /// </summary>
        public const string DateTimeFormat = "Runbook date/time format";

        /// <summary>
        /// The runbook date format
        /// </summary>
        public const string DateFormat = "Runbook date format";

        /// <summary>
        /// The runbook time format
        /// </summary>
        public const string TimeFormat = "Runbook time format";

        /// <summary>
        /// The agent
        /// </summary>
        public const string Agent = "Agent";

        /// <summary>
        /// The content type
        /// </summary>
        public const string ContentType = "Content type";

        /// <summary>
        /// The target table
        /// </summary>
        public const string TargetTable = "Target table";

        /// <summary>
        /// The sys identifier
        /// </summary>
        public const string SysId = "Sys ID";

        /// <summary>
        /// The target of the ServiceNow activity
        /// </summary>
        public const string Target = "Target";

        /// <summary>
        /// The attachment to create.
        /// </summary>
        public const string Attachment = "Attachment";

        /// <summary>
        /// The topic that identifies attachment data.
        /// </summary>
        public const string AttachmentTopic = "AttachmentCreator";
        
        /// <summary>
        /// The destination folder
        /// </summary>
        public const string DestinationFolder = "Destination Folder";

        /// <summary>
        /// The file mask
        /// </summary>
        public const string FileMask = "File Mask";

        /// <summary>
        /// The record count
        /// </summary>
        public const string RecordCount = "Record count";

        /// <summary>
        /// The encoded query
        /// </summary>
        public const string EncodedQuery = "Encoded Query";

        /// <summary>
        /// The limit
        /// </summary>
        public const string Limit = "Record Limit";

        /// <summary>
        /// The first row
        /// </summary>
        public const string FirstRow = "First Record";

        /// <summary>
        /// The order by
        /// </summary>
        public const string OrderBy = "Order By";

        /// <summary>
        /// The ascending order
        /// </summary>
        public const string AscendingOrder = "Ascending Order";

        /// <summary>
        /// The display name of the record.
        /// </summary>
        public const string DisplayName = "Display Name";

        /// <summary>
        /// The display value of the record.
        /// </summary>
        public const string DisplayValue = "Display Value";

        /// <summary>
        /// The status of the import.
        /// </summary>
        public const string ImportStatus = "Import Status";

        /// <summary>
        /// The status message of the import.
        /// </summary>
        public const string ImportStatusMessage = "Import Status Message";
      
        /// <summary>
        /// The web service name
        /// </summary>
        public const string ScriptedWebService = "Web Service Name";

        /// <summary>
        /// The web service response
        /// </summary>
        public const string ScriptedWebServiceResponse = "Web Service Response";
    }
}
