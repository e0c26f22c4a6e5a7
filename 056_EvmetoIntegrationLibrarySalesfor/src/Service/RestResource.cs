/*
 * Builds relative REST resource paths, all under one services/data prefix with a fixed API
 * version; the object-level paths extend the SObjects path.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    public static class RestResource
    {
        #region SOQL
        // Resources for SOQL queries

        private const string ApiVersion = "v62.0";

        public static string SObjects => $"services/data/{ApiVersion}/sobjects";

        /// <summary>
        /// The query text is inserted as given into the q parameter; ToolingQuery does the same
        /// under the tooling path.
        /// </summary>
        public static string Query(string query) => $"services/data/{ApiVersion}/query/?q={query}";

        #endregion

        #region Tooling

        // Tooling API has query resource call different from the standard API

        public static string ToolingQuery(string query) => $"services/data/{ApiVersion}/tooling/query/?q={query}";

        #endregion

        #region SObjects Describe Operations

        public static string SObjectDescribe(string objectType) => $"{SObjects}/{objectType}/describe";

        #endregion

        #region SObjects Basic Information

        /// <summary>
        /// E.g. object type Account plus a record id gives sobjects/Account/ followed by the id,
        /// under the versioned prefix.
        /// </summary>
        public static string SObjectId(string objectType, string id) => $"{SObjects}/{objectType}/{id}";

        public static string SObject(string objectType) => $"{SObjects}/{objectType}";

        #endregion

        public static string Limits => $"services/data/{ApiVersion}/limits";
    }
}
