/*
 * Holds the string constants for the SolarWinds module, grouped by use. The groups cover cmdlet
 * names, connection keys, discovery labels, display labels, cmdlet parameter names and parameter
 * set names. Several values repeat strings written literally elsewhere, so each pair must stay in
 * step.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public static class Names
    {
        public static class Command
        {
            /// <summary>
            /// Verb-noun names of the six cmdlets in the module.
            /// </summary>
            public const string GetComment = "Get-SolarWindsComment";
            public const string GetRecord = "Get-SolarWindsRecord";
            public const string NewComment = "New-SolarWindsComment";
            public const string NewRecord = "New-SolarWindsRecord";
            public const string RemoveRecord = "Remove-SolarWindsRecord";
            public const string SetRecord = "Set-SolarWindsRecord";
        }

        /// <summary>
        /// These values equal the literal Connection keys read in GetServiceConfig and
        /// ValidateLicense. Renaming one without the other means a key set under one name is read
        /// as missing.
        /// </summary>
        public static class Configuration
        {
            public const string LicenseKey = "LicenseKey";
            public const string ServiceUrl = "ServiceUrl";
            public const string UserToken = "UserToken";
        }

        /// <summary>
        /// Human-readable labels containing spaces, as opposed to the space-free names in
        /// Parameter.
        /// </summary>
        public static class Discovery
        {
            public const string AllComments = "All Comments";
            public const string Filters = "Filters";
            public const string CommentId = "Comment ID";
            public const string RecordId = "Record ID";
            public const string RecordType = "Record Type";
            public const string SearchBy = "Search By";
            public const string ServiceRequest = "Service Request";
            public const string ServiceRequestCatalog = "Service Request Catalog";
        }

        public static class Display
        {
            public const string OrderBy = "Order By";
        }

        /// <summary>
        /// These match parameter names exactly, as with Connection on the base cmdlet, so each
        /// value must equal the property name it labels.
        /// </summary>
        public static class Parameter
        {
            public const string CatalogName = "CatalogName";
            public const string Connection = "Connection";
            public const string Comment = "Comment";
            public const string CommentId = "CommentId";
            public const string Filters = "Filters";
            public const string Limit = "Limit";
            public const string OrderBy = "OrderBy";
            public const string Ascending = "Ascending";
            public const string RecordId = "RecordId";
            public const string RecordType = "RecordType";
            public const string Values = "Values";
        }

        /// <summary>
        /// nameof makes each value equal its field name, so renaming a field also changes the
        /// string.
        /// </summary>
        public static class ParameterSet
        {
            public const string Default = nameof(Default);
            public const string ByFilter = nameof(ByFilter);
            public const string ByCommentId = nameof(ByCommentId);
            public const string ByRecordId = nameof(ByRecordId);
            public const string FromCatalog = nameof(FromCatalog);
        }
    }
}
