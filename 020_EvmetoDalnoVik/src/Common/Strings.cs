/*
 * Central string constants for the module. They cover the Connection hashtable keys, cmdlet names,
 * parameter set and parameter names, service field keys, and display labels with their option
 * lists. The parameter set constants are compared against ParameterSetName in the cmdlets'
 * switches, so each must equal the literal set name in the Parameter attributes. The display
 * option lists repeat the display labels, one entry per choice.
 */
using System.Collections.Generic;

namespace Evmeto.DalnoVik.Common
{
    public static class Strings
    {
        /// <summary>
        /// Same text as the mandatory Connection parameter on DalnoVikCommandBase.
        /// </summary>
        public const string Connection = "Connection";
        /// <summary>
        /// Keys looked up in the Connection hashtable, so the user's hashtable must use these exact
        /// names.
        /// </summary>
        public const string ServerUrl = "ServerUrl";
        public const string Account = "Account";
        public const string User = "User";
        public const string Password = "Password";
        public const string UserDateFormat = "UserDateFormat";
        public const string SkipCertificateValidation = "SkipCertificateValidation";
        public const string RequestTimeoutSeconds = "RequestTimeoutSeconds";
        public const string ProxyServerUrl = "ProxyServerUrl";
        public const string ProxyUser = "ProxyUser";
        public const string ProxyPassword = "ProxyPassword";
        public const string ProxyDomain = "ProxyDomain";
        public const string ProxyBypassList = "ProxyBypassList";
        public const string UseDefaultProxyCredentials = "UseDefaultProxyCredentials";
        /// <summary>
        /// Read by DalnoVikCommandBase.ValidateLicense; an empty value there stops every cmdlet
        /// before any service call.
        /// </summary>
        public const string LicenseKey = "LicenseKey";

        // Integration module command names
        public const string AddDalnoVikAttachment = "Add-DalnoVikAttachment";
        public const string CloseDalnoVikRequest = "Close-DalnoVikRequest";
        public const string CompleteDalnoVikAction = "Complete-DalnoVikAction";
        public const string GetDalnoVikAction = "Get-DalnoVikAction";
        public const string GetDalnoVikComment = "Get-DalnoVikComment";
        public const string GetDalnoVikAttachment = "Get-DalnoVikAttachment";
        public const string GetDalnoVikAttachmentContent = "Get-DalnoVikAttachmentContent";
        public const string GetDalnoVikDescription = "Get-DalnoVikDescription";
        public const string GetDalnoVikDepartment = "Get-DalnoVikDepartment";
        public const string GetDalnoVikEmployee = "Get-DalnoVikEmployee";
        public const string GetDalnoVikLocation = "Get-DalnoVikLocation";
        /// <summary>
        /// Passed as the command name to metadata lookups in GetRequestCommand, both for field
        /// lists and for filters.
        /// </summary>
        public const string GetDalnoVikRequest = "Get-DalnoVikRequest";
        public const string GetDalnoVikRequestCatalog = "Get-DalnoVikRequestCatalog";
        public const string NewDalnoVikAction = "New-DalnoVikAction";
        public const string NewDalnoVikRequest = "New-DalnoVikRequest";
        public const string ResumeDalnoVikRequest = "Resume-DalnoVikRequest";
        public const string SetDalnoVikAction = "Set-DalnoVikAction";
        public const string SetDalnoVikRequest = "Set-DalnoVikRequest";
        public const string SuspendDalnoVikRequest = "Suspend-DalnoVikRequest";

        // Parameter Set names
        public static class ParameterSets
        {
            /// <summary>
            /// Must equal the literal set names in the attributes: if ByFilter here differed from
            /// "ByFilter" on the Filters parameter, filtered calls would fall to the default branch
            /// and run with no filters.
            /// </summary>
            public const string Default = "Default";
            public const string ByCatalogId = "ByCatalogId";
            public const string ByDepartmentId = "ByDepartmentId";
            public const string ByEmployeeId = "ByEmployeeId";
            public const string ByLocationId = "ByLocationId";
            public const string ByFilter = "ByFilter";
            public const string ByRequestNumber = "ByRequestNumber";
            public const string ByRequestId = "ByRequestId";
            public const string ByActionId = "ByActionId";
            public const string WithParentAction = "WithParentAction";
            /// <summary>
            /// WithCatalogGuid and WithCatalogCode must match New-DalnoVikRequest's attribute
            /// literals, or its switch reaches the RuntimeException branch.
            /// </summary>
            public const string WithCatalogGuid = "WithCatalogGuid";
            public const string WithCatalogCode = "WithCatalogCode";
        }

        // Parameter names
        public static class Params
        {
            /// <summary>
            /// Each entry matches a cmdlet property name, e.g. Limit and OrderBy on
            /// GetRequestCommand.
            /// </summary>
            public const string ActionId = "ActionId";
            public const string ActionType = "ActionType";
            public const string AttachmentId = "AttachmentId";
            public const string CatalogCode = "CatalogCode";
            public const string CatalogGuid = "CatalogGuid";
            public const string CatalogId = "CatalogId";
            public const string Content = "Content";
            public const string Descending = "Descending";
            public const string DepartmentId = "DepartmentId";
            public const string EmployeeId = "EmployeeId";
            public const string FileName = "FileName";
            public const string Filters = "Filters";
            public const string LocationId = "LocationId";
            public const string Limit = "Limit";
            public const string OrderBy = "OrderBy";
            public const string ParentActionId = "ParentActionId";
            public const string RequestId = "RequestId";
            public const string RequestNumber = "RequestNumber";
            public const string Values = "Values";
        }

        // DalnoVik field names
        public static class DalnoVik
        {
            /// <summary>
            /// Field keys sent to the service. CATALOG_CODE and CATALOG_GUID are added by
            /// New-DalnoVikRequest, so Values must not already hold them.
            /// </summary>
            public const string ActionId = "ACTION_ID";
            public const string ActionTypeId = "ACTION_TYPE_ID";
            public const string ActionTypeName = "ACTION_TYPE_NAME";
            /// <summary>
            /// CATALOG_CODE and CATALOG_GUID are added by NewRequestCommand according to the chosen
            /// parameter set.
            /// </summary>
            public const string CatalogCode = "CATALOG_CODE";
            public const string CatalogGuid = "CATALOG_GUID";
            public const string ParentActionId = "PARENT_ACTION_ID";
            public const string RequestId = "REQUEST_ID";
        }

        /// <summary>
        /// User-facing labels; RequestNumber's text equals the "Request Number" alias on the
        /// RequestNumber parameters.
        /// </summary>
        public static class Display
        {
            // Display names
            public const string Action = "Action";
            public const string ActionId = "Action ID";
            public const string ActionType = "Action Type";
            public const string AttachmentId = "Attachment ID";
            public const string CatalogCode = "Catalog Code";
            public const string CatalogGuid = "Catalog GUID";
            public const string CatalogId = "Catalog ID";
            public const string CompleteAllActions = "Complete All Actions";
            public const string Content = "Content";
            public const string CreateWith = "Create With";
            public const string Descending = "Descending";
            public const string DepartmentId = "Department ID";
            public const string EmployeeId = "Employee ID";
            public const string LocationId = "Location ID";
            public const string Filter = "Filter";
            public const string FileName = "File Name";
            public const string No = "No";
            public const string ObjectType = "Object Type";
            public const string OrderBy = "Order By";
            public const string ParentActionId = "Parent Action ID";
            public const string RecordLimit = "Record Limit";
            public const string Request = "Request";
            public const string RequestId = "Request ID";
            public const string RequestNumber = "Request Number";
            public const string SearchBy = "Search By";
            public const string WithParentAction = "With Parent Action";
            public const string Yes = "Yes";

            // Value lists
            public static class SearchByOptionsRequest
            {
                /// <summary>
                /// One entry per lookup set of Get-DalnoVikRequest: "Request Number", "Request ID"
                /// and "Filter" repeat the Display labels for ByRequestNumber, ByRequestId and
                /// ByFilter.
                /// </summary>
                public static List<string> List = new List<string>()
                {
                    "Request Number",
                    "Request ID",
                    "Filter"
                };
            }

            /// <summary>
            /// "Catalog ID" repeats Display.CatalogId and pairs with the ByCatalogId set, and
            /// "Filter" with ByFilter.
            /// </summary>
            public static class SearchByOptionsRequestCatalog
            {
                public static List<string> List = new List<string>()
                {
                    "Catalog ID",
                    "Filter"
                };
            }

            /// <summary>
            /// The action, department, employee and location lists each pair an id label with
            /// "Filter", following the ById and ByFilter set names.
            /// </summary>
            public static class SearchByOptionsAction
            {
                public static List<string> List = new List<string>()
                {
                    "Action ID",
                    "Filter"
                };
            }

            public static class SearchByOptionsDepartment
            {
                public static List<string> List = new List<string>()
                {
                    "Department ID",
                    "Filter"
                };
            }

            public static class SearchByOptionsEmployee
            {
                public static List<string> List = new List<string>()
                {
                    "Employee ID",
                    "Filter"
                };
            }

            public static class SearchByOptionsLocation
            {
                public static List<string> List = new List<string>()
                {
                    "Location ID",
                    "Filter"
                };
            }

            public static class YesNoOptions
            {
                /// <summary>
                /// Entries repeat Display.Yes and Display.No.
                /// </summary>
                public static List<string> List = new List<string>()
                {
                    "Yes",
                    "No"
                };
            }

            /// <summary>
            /// Mirrors the WithCatalogCode and WithCatalogGuid parameter sets of
            /// New-DalnoVikRequest.
            /// </summary>
            public static class CreateWithOptionsRequest
            {
                /// <summary>
                /// The entry order is code then GUID, with the same text as Display.CatalogCode and
                /// Display.CatalogGuid.
                /// </summary>
                public static List<string> List = new List<string>()
                {
                    "Catalog Code",
                    "Catalog GUID"
                };
            }

            public static class ObjectTypeOptions
            {
                /// <summary>
                /// Entries repeat Display.Action and Display.Request.
                /// </summary>
                public static List<string> List = new List<string>()
                {
                    "Action",
                    "Request"
                };
            }
        }
    }
}
