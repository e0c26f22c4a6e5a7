/*
 * Gathers the fixed strings and numbers the integration shares: numeric defaults, a date format,
 * configuration property names, display labels for activity and monitor fields, and the search-by
 * choices. Every member is const, so each value is compiled into the code that uses it. Changing a
 * string changes the name users see, and it must still match wherever that name is looked up.
 */
using Evmeto.AutomationPortal.Core.Data;
using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Internal
{
    internal static class Constants
    {
        public const int DefaultLimit = 500;
        public const int MinimumMonitorInterval = 15;
        /// <summary>
        /// The pattern has no fraction specifier, so a time of 15:30:12.345 is written as 15:30:12
        /// after the literal T, and HH gives a 24-hour clock.
        /// </summary>
        public const string OrchestratorDateFormat = "yyyy-MM-ddTHH:mm:ss"; // Orchestrator DateTime format (removes ms)

        /// <summary>
        /// The StringArgExtensions validators use several of these same strings as their default
        /// parameter names in error messages, such as Portal URL, Tenant ID and Client Secret, so a
        /// rename here should be made there too.
        /// </summary>
        public static class Configuration
        {
            public const string PortalUrl = "Portal URL";

            public const string TenantId = "Tenant ID";
            public const string ClientId = "Client ID";
            public const string DomainUsername = "Domain Username";
            public const string DomainPassword = "Domain Password";
            
            public const string UseDefaultCredentials = "Use Default Credentials";

            public const string ClientSecret = "Client Secret";

            public const string ProxyServerUrl = "Proxy Server URL";
            public const string ProxyServerUsername = "Proxy Server Username";
            public const string ProxyServerPassword = "Proxy Server Password";
            public const string ProxyServerBypassLocal = "Proxy Server Bypass Local";
            public const string ProxyUseDefaultCredentials = "Proxy Use Default Credentials";
            public const string ProxyBypassList = "Proxy Bypass List";
            public const string IncludeStackTraceWithErrors = "Include Stack Trace with Errors";
            public const string DisableServerCertificateValidation = "Disable Server Certificate Validation";
        }

        public static class Labels
        {
            public const string None = "(none)";
            
            // Property fields
            public const string Reason = "Reason";
            /// <summary>
            /// State and RequestState hold the same text, and IsValidRequestState also uses this
            /// string as its default parameter name.
            /// </summary>
            public const string State = "Request State";
            /// <summary>
            /// IsValidHistoryMessage uses the same text as its default parameter name, so an empty
            /// history message is reported under this label.
            /// </summary>
            public const string Action = "Action";
            public const string Offering = "Offering";
            public const string Service = "Service";
            public const string Folder = "Folder";
            public const string AttachmentId = "Attachment ID";
            public const string RequestId = "Request ID";
            public const string ServiceId = "Service ID";
            public const string ServiceName = "Service Name";
            public const string OfferingId = "Offering ID";
            public const string IncludeSecureData = "Include Secure Data";
            public const string DestinationFolder = "Destination Folder";
            public const string Message = "Message";
            public const string RunbookOwner = "Runbook Owner";
            public const string RequestState = "Request State";
            public const string StateReason = "State Reason";

            /// <summary>
            /// SearchByServiceId repeats the ServiceId text, and these strings equal entries in the
            /// SearchBy class, so a chosen label can be compared directly with a SearchBy value.
            /// </summary>
            public const string SearchBy = "Search By";
            public const string SearchByFilters = "Filters";
            public const string SearchByServiceId = "Service ID";
            
            public const string ExternalId = "External ID";
            
            // Monitor payload fields
            public const string MonitorNew = "Monitor New Request";
            public const string MonitorUpdated = "Monitor Updated Requests";
            
            /// <summary>
            /// The label gives seconds as the unit of this interval.
            /// </summary>
            public const string MonitorInterval = "Monitor Interval (seconds)";
            public const string RequestCount = "Request Count";
            public const string ServiceCount = "Service Count";
            public const string OfferingCount = "Offering Count";
            public const string AttachmentCount = "Attachment Count";
            public const string RequestHistoryCount = "Request History Count";
            public const string Limit = "Limit";
            public const string OrderBy = "Order By";
            public const string Descending = "Descending Order";
        }

        /// <summary>
        /// Choices for what a lookup is keyed on; each string equals its Labels counterpart, for
        /// example SearchBy.ServiceId and Labels.ServiceId are both Service ID.
        /// </summary>
        public static class SearchBy
        {
            public const string Filters = "Filters";
            public const string AttachmentId = "Attachment ID";
            public const string RequestId = "Request ID";
            public const string ServiceId = "Service ID";
            public const string OfferingId = "Offering ID";
            public const string ServiceName = "Service Name";
        }
    }
}
