/*
 * User-visible strings for activity names and for input, output and limit names. Inputs are looked
 * up by these exact strings, as SalesforceCmd does for Order By, Descending and Record Limit, so
 * changing a value also changes the key that the code reads. The nested Limits class groups the
 * limit names and lists them in a fixed order.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common
{
    public static class Display
    {
        /// <summary>
        /// Activity names.
        /// </summary>
        public const string CreateRecord = "Create Record";
        public const string DeleteRecord = "Delete Record";
        public const string UpdateRecord = "Update Record";
        public const string GetRecord = "Get Record";
        public const string GetLimits = "Get Limits";
        public const string MonitorRecord = "Monitor Record";

        /// <summary>
        /// Names for connection and authentication settings.
        /// </summary>
        public const string ObjectType = "Object Type";
        public const string ServerUrl = "Server URL";
        public const string LoginUrl = "Login URL";
        public const string UserName = "User Name";
        public const string Password = "Password";
        public const string SecurityToken = "Security Token";

        public const string ConsumerKey = "Consumer Key";
        public const string ConsumerSecret = "Consumer Secret";
        public const string SessionTimeoutMinutes = "Session Timeout (Minutes)";
        public const string SkipCertificateValidation = "Skip Certificate Validation";

        public const string Name = "Name";
        public const string Incident = "Incident";
        public const string ChangeRequest = "Change Request";
        public const string PublishAllFields = "Publish All Fields";

        /// <summary>
        /// Query options: Order By holds a field label, Descending is read as a boolean, and Record
        /// Limit is read as an unsigned integer.
        /// </summary>
        public const string NumberOfRecords = "Number of Records";
        public const string OrderBy = "Order By";
        public const string Descending = "Descending";
        public const string RecordLimit = "Record Limit";

        /// <summary>
        /// Names for the monitor options.
        /// </summary>
        public const string MonitorNew = "Monitor New Records";
        public const string MonitorUpdated = "Monitor Updated Records";
        public const string MonitorInterval = "Monitor Interval (seconds)";

        public static class Limits
        {
            public const string DailyApiRequestsMax = "Daily API Requests Max";
            public const string DailyApiRequestsRemaining = "Daily API Requests Remaining";
            public const string DailyAsyncApexExecutionsMax = "Daily Async Apex Executions Max";
            public const string DailyAsyncApexExecutionsRemaining = "Daily Async Apex Executions Remaining";
            public const string DailyBulkApiBatchesMax = "Daily Bulk API Batches Max";
            public const string DailyBulkApiBatchesRemaining = "Daily Bulk API Batches Remaining";
            public const string DataStorageMbMax = "Data Storage (MB) Max";
            public const string DataStorageMbRemaining = "Data Storage (MB) Remaining";

            /// <summary>
            /// A public, non-readonly static field holding a mutable list, so callers can replace
            /// it or change its contents. Its order is the order in which the limit names are
            /// iterated.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                DailyApiRequestsMax,
                DailyApiRequestsRemaining,
                DailyAsyncApexExecutionsMax,
                DailyAsyncApexExecutionsRemaining,
                DailyBulkApiBatchesMax,
                DailyBulkApiBatchesRemaining,
                DataStorageMbMax,
                DataStorageMbRemaining
            };
        }
    }
}
