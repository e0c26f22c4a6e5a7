/*
 * Holds the module's string constants: limit property names, discovery prompts and options, cmdlet
 * names, configuration keys, internal formats, parameter names and parameter-set names. Several
 * are used as attribute arguments, which requires them to be const. Each List field holds its
 * group's constants in a fixed order for callers that enumerate them.
 */
using System.Collections.Generic;

namespace Evmeto.Salesforce.Common
{
    #region Class: Names
    public static class Names
    {
        #region Class: Limits
        public static class Limits
        {
            /// <summary>
            /// These names become the property names on the object Get-SalesforceLimits writes, one
            /// Max and one Remaining for each limit.
            /// </summary>
            public const string DailyApiRequestsMax = "DailyApiRequestsMax";
            public const string DailyApiRequestsRemaining = "DailyApiRequestsRemaining";
            public const string DailyAsyncApexExecutionsMax = "DailyAsyncApexExecutionsMax";
            public const string DailyAsyncApexExecutionsRemaining = "DailyAsyncApexExecutionsRemaining";
            public const string DailyBulkApiBatchesMax = "DailyBulkApiBatchesMax";
            public const string DailyBulkApiBatchesRemaining = "DailyBulkApiBatchesRemaining";
            public const string DataStorageMbMax = "DataStorageMbMax";
            public const string DataStorageMbRemaining = "DataStorageMbRemaining";

            /// <summary>
            /// The same eight names, in the order GetSalesforceLimits adds them.
            /// </summary>
            public static IList<string> List = new List<string>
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
        #endregion

        #region Class: Discovery
        public static class Discovery
        {
            public const string ObjectType = "Object Type";
            public const string PublishAllFields = "Publish All Fields";
            public const string SearchBy = "Search By";

            #region Class: YesNoOptions
            public static class YesNoOptions
            {
                public const string Yes = "Yes";
                public const string No = "No";

                public static IList<string> List = new List<string> {Yes, No};
            }
            #endregion
            #region Class: SearchByOptions
            public static class SearchByOptions
            {
                public const string Id = "ID";
                public const string Filters = "Filters";

                public static IList<string> List = new List<string> {Id, Filters};
            }
            #endregion
        }
        #endregion

        #region Class: Command
        public static class Command
        {
            /// <summary>
            /// Each value is the verb-noun name produced by the matching Cmdlet attribute; for
            /// example, VerbsCommon.New with SalesforceRecord gives New-SalesforceRecord.
            /// </summary>
            public const string NewRecord = "New-SalesforceRecord";
            public const string RemoveRecord = "Remove-SalesforceRecord";
            public const string GetRecord = "Get-SalesforceRecord";
            public const string GetLimits = "Get-SalesforceLimits";
            public const string SetRecord = "Set-SalesforceRecord";
        }
        #endregion

        #region Class: Configuration
        public static class Configuration
        {
            public const string LicenseKey = "LicenseKey";
            public const string ServerUrl = "ServerUrl";
            public const string ClientId = "ClientId";
            public const string ClientSecret = "ClientSecret";
            public const string SessionTimeoutMinutes = "SessionTimeoutMinutes";
        }
        #endregion

        #region Class: Internal
        public static class Internal
        {
            /// <summary>
            /// These are custom DateTime format strings. T, the zeros and Z are not format
            /// specifiers and are copied literally, so under the invariant culture 14:05:09 formats
            /// with TimeFormatSalesforce as 14:05:09.000Z. The colon follows the culture's time
            /// separator.
            /// </summary>
            public const string DatetimeFormatSalesforce = "yyyy-MM-ddTHH:mm:ss";
            public const string TimeFormatSalesforce = "HH:mm:ss.000Z";

            #region Class: FieldNames
            public static class FieldNames
            {
                public const string CreatedDate = "CreatedDate";
                public const string LastModifiedDate = "LastModifiedDate";
            }
            #endregion
        }
        #endregion

        #region Class: Parameter
        public static class Parameter
        {
            /// <summary>
            /// Each value matches a cmdlet parameter property name, such as ObjectType or
            /// RecordLimit.
            /// </summary>
            public const string Connection = "Connection";
            public const string ObjectType = "ObjectType";
            public const string Values = "Values";
            public const string Id = "Id";
            public const string RecordId = "RecordId";
            public const string OrderBy = "OrderBy";
            public const string Descending = "Descending";
            public const string PublishAllFields = "PublishAllFields";
            public const string RecordLimit = "RecordLimit";
            public const string Filters = "Filters";
        }
        #endregion

        #region Class: ParameterSet
        /// <summary>
        /// These values are both assigned in Parameter attributes and compared with
        /// ParameterSetName in ProcessRecord, so the attribute and the runtime check always agree.
        /// </summary>
        public static class ParameterSet
        {
            public const string Default = "Default";
            public const string ById = "ById";
            public const string OrderBy = "OrderBy";
            public const string InputObject = "InputObject";
        }
        #endregion
    }
    #endregion
}
