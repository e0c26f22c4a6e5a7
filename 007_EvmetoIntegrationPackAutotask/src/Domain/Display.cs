/*
 * Central string constants for the pack: its name and identifiers, the date format, the activity
 * names and the input and output labels. Each activity name serves both as the Activity attribute
 * title and as the key passed to CommandFactory, so the two uses stay in step only through these
 * constants.
 */
namespace Evmeto.IntegrationPack.Autotask.Domain
{
    public static class Display
    {
        /// <summary>
        /// ConfigFileName in AutotaskConfiguration appends to this name, and IpGuid names the
        /// folder in the default configuration path.
        /// </summary>
        public const string IpName = "Evmeto.IntegrationPack.Autotask";

        public const string IpGuid = "21D6E498-ECE0-463D-9A65-022223CAC744";
        public const string ProductKeyX86 = "AD38531A-0FBC-4231-9AC6-9E9B9A955D67";
        public const string ProductKeyX64 = "3F0CE4A3-8528-46BE-A62D-CA6B042FC5BB";

        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        #region Activity Names

        public const string CreateResource = "Create Resource";
        public const string UpdateResource = "Update Resource";
        public const string GetResource = "Get Resource";
        public const string DeleteResource = "Delete Resource";

        #endregion Activity Names

        #region Activity Inputs

        /// <summary>
        /// These match the ActivityInput names in AutotaskConfiguration, which uses literals rather
        /// than these constants, so edits must be made in both places.
        /// </summary>
        public const string ServerUrl = "Server URL";
        public const string Username = "Username";
        public const string Secret = "Secret";
        public const string ApiIntegrationCode = "API Integration Code";
        public const string ConfigurationFilePath = "Configuration File Path";
        public const string WebProxyUrl = "Web Proxy URL";
        public const string WebProxyUsername = "Web Proxy Username";
        public const string WebProxyPassword = "Web Proxy Password";
        public const string RetryCount = "Retry Count";
        public const string RetryIntervalSeconds = "Retry Interval (seconds)";
        public const string HttpRequestTimeoutSeconds = "HTTP Request Timeout (seconds)";

        public const string Limit = "Limit";
        public const string Skip = "Skip";
        public const string OrderBy = "Order By";
        public const string Descending = "Descending";
        public const string RecordCount = "Resource Count";
        public const string TotalRecordCount = "Total Resource Count";
        public const string Entity = "Entity";

        #endregion Activity Inputs
    }
}
