/*
 * String keys and labels shared across the module. The first group names entries of the Connection
 * hashtable that ServiceNowCommandBase reads. The second group holds human-readable labels with
 * spaces, such as "Sys ID", which serve as parameter aliases and field names.
 */
namespace Evmeto.ServiceNow.Domain
{
    public static class Names
    {
        public const string ServiceNowUrl = "ServiceNowUrl";
        public const string UserName = "UserName";
        public const string Password = "Password";
        /// <summary>
        /// The hashtable key is "DateFormat" and "TimeFormat", not the constant names, so a
        /// connection must use those spellings.
        /// </summary>
        public const string UserDateFormat = "DateFormat";
        public const string UserTimeFormat = "TimeFormat";
        public const string LicenseKey = "LicenseKey";
        public const string AuthorizationUrl = "AuthorizationUrl";
        public const string ClientId = "ClientId";
        public const string ClientSecret = "ClientSecret";
        public const string RefreshToken = "RefreshToken";
        public const string Connection = "Connection";

        /// <summary>
        /// Labels rather than API field names; for example SysId is "Sys ID" and is used as an
        /// alias for -SysId on the record and attachment cmdlets.
        /// </summary>
        public const string TableName = "Table Name";
        public const string SysId = "Sys ID";
        public const string DisplayValues = "Output Display Values";
        public const string Ascending = "Ascending";
        public const string Offset = "Record Offset";
        public const string OrderBy = "Order By";
        public const string Limit = "Record Limit";
        public const string SearchBy = "Search By";

        /// <summary>
        /// Its value is "Query", so its label differs from the constant name.
        /// </summary>
        public const string EncodedQuery = "Query";
        public const string Content = "Content";
        public const string FileName = "File Name";
        public const string ContentType = "Content Type";
        public const string EncryptionContext = "Encryption Context";
        public const string Compressed = "Compressed";
        public const string CompressedSize = "Compressed Size";
        public const string CreatedBy = "Created By";
        public const string CreatedOn = "Created On";
        public const string Size = "Size";
        public const string UpdatedBy = "Updated By";
        public const string UpdatedOn = "Updated On";
        public const string Data = "Data";
        public const string DataLength = "Data Length";
    }
}
