/*
 * Holds fixed string labels, grouped by region, for the BMC Remedy integration's action names,
 * connection configuration, activity parameters and published data. Every member is a public
 * const, so the compiler copies each value into any assembly that uses it, and changing a string
 * means rebuilding those callers too. The class has no state and no methods.
 */
using System;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public static class Names
    {
        #region Action names

        /// <summary>
        /// Code that uses these constants works with the string values, not the member names, so
        /// renaming a member leaves behaviour unchanged while editing a value does not.
        /// </summary>
        public const string CreateRequest = "Create Request";
        public const string DeleteRequest = "Delete Request";
        public const string GetRequests = "Get Requests";
        public const string MonitorRequests = "Monitor Requests";
        public const string AdvancedSearch= "Advanced Search";
        public const string UpdateRequest = "Update Request";
        public const string UploadAttachment = "Upload Attachment";
        public const string DownloadAttachment = "Download Attachment";

        #endregion

        #region Configuration

        public const string Configuration = "BMC Remedy AR System";

        public const string RemedyServer = "Remedy Server";
        /// <summary>
        /// The member name and its value differ: Port carries the text Remedy Server Port.
        /// </summary>
        public const string Port = "Remedy Server Port";
        public const string UserName = "User Name";
        public const string Password = "Password";

        public const string Authentication = "Authentication";

        public const string ShowDisplayOnly = "Show Display-Only Fields";
        public const string UnicodeServer = "Unicode Server";

        public const string Application = "Remedy Application";
        public const string Form = "Remedy Form";

        #endregion

        #region Activity

        public const string RequestId = "Request ID";
        public const string RequestCount = "Request Count";
        public const string MonitorNew = "Monitor New Requests";
        public const string MonitorUpdated = "Monitor Updated Requests";
        /// <summary>
        /// The label text itself states the unit, seconds.
        /// </summary>
        public const string MonitorInterval = "Monitor Interval (seconds)";
        public const string SortField = "Order By";
        public const string FirstRequest = "Starting At";
        public const string MaxItems = "Maximum Requests";
        public const string AscendingOrder = "Ascending Order";

        public const string SearchCriteria = "Search Criteria";
        public const string RemedyField = "Remedy Field";

        #endregion

        #region Publish data

        public const string FilePath = "File Path";
        public const string DownloadFolder = "Download Folder";
        public const string IfFileExists = "If File Exists";
        /// <summary>
        /// Skip, Overwrite and CreateUniqueName are grouped right after IfFileExists within the
        /// publish-data region.
        /// </summary>
        public const string Skip = "Skip";
        public const string Overwrite = "Overwrite";
        public const string CreateUniqueName = "Create a file with unique name";

        public const string Downloaded = "Downloaded";

        #endregion
    }
}
