/*
 * Holds the fixed text the module uses for command names, configuration keys, discovery labels,
 * parameter set names, parameter names and search choices, grouped into nested static classes.
 * Code refers to the constant names, while the values are the text itself, so the two can differ.
 */
namespace Evmeto.AutomationPortal.Internal
{
    public class Labels
    {
        /// <summary>
        /// Command names follow the PowerShell Verb-Noun form. The deny command is named Deny,
        /// while the mapper's portal call for it is Reject.
        /// </summary>
        public static class Command
        {
            public const string ApproveRequest = "Approve-AutomationRequest";
            public const string DenyRequest = "Deny-AutomationRequest";
            public const string GetAttachmentContent = "Get-AutomationAttachmentContent";
            public const string GetOffering = "Get-AutomationOffering";
            public const string GetRequest = "Get-AutomationRequest";
            public const string GetRequestAttachment = "Get-AutomationRequestAttachment";
            public const string GetRequestData = "Get-AutomationRequestData";
            public const string GetRequestHistory = "Get-AutomationRequestHistory";
            public const string GetService = "Get-AutomationService";
            public const string NewRequest = "New-AutomationRequest";
            public const string NewRequestHistory = "New-AutomationRequestHistory";
            public const string RemoveAttachment = "Remove-AutomationAttachment";
            public const string RemoveRequest = "Remove-AutomationRequest";
            public const string SetRequest = "Set-AutomationRequest";
        }

        /// <summary>
        /// Keys for connection settings: portal address, tenant and client credentials, domain
        /// credentials or default credentials, proxy options, and the certificate validation
        /// switch.
        /// </summary>
        public static class Configuration
        {
            public const string LicenseKey = "LicenseKey";
            public const string PortalUrl = "PortalUrl";
            public const string TenantId = "TenantId";
            public const string ClientId = "ClientId";
            public const string ClientSecret = "ClientSecret";
            public const string DomainUsername = "DomainUsername";
            public const string DomainPassword = "DomainPassword";
            public const string UseDefaultCredentials = "UseDefaultCredentials";
            public const string ProxyServerUrl = "ProxyServerUrl";
            public const string ProxyServerUsername = "ProxyServerUsername";
            public const string ProxyServerPassword = "ProxyServerPassword";
            public const string ProxyServerBypassLocal = "ProxyServerBypassLocal";
            public const string ProxyUseDefaultCredentials = "ProxyUseDefaultCredentials";
            public const string ProxyBypassList = "ProxyBypassList";
            public const string DisableServerCertificateValidation = "DisableServerCertificateValidation";
        }

        /// <summary>
        /// The values contain spaces, so they differ from the constant names and cannot come from
        /// nameof.
        /// </summary>
        public static class DiscoveryOptions
        {
            public const string Search = "Search By";
            public const string Offering = "Offering";
            public const string Service = "Service";
            public const string Folder = "Folder";
            public const string IncludeSecureData = "Include Secure Data";
        }

        /// <summary>
        /// nameof yields the constant's own name, so AttachmentId holds the text AttachmentId. The
        /// literal values below follow the same pattern, so each value equals its identifier.
        /// </summary>
        public static class ParameterSets
        {
            public const string AttachmentId = nameof(AttachmentId);
            public const string RequestId = nameof(RequestId);
            public const string Default = "Default";
            public const string Name = "Name";
            public const string Id = "Id";
            public const string InputObject = "InputObject";
        }

        public static class Parameters
        {
            /// <summary>
            /// Each nameof here also yields the constant's own name as its value.
            /// </summary>
            public const string AttachmentId = nameof(AttachmentId);
            public const string Connection = nameof(Connection);
            public const string Service = nameof(Service);
            public const string RequestId = nameof(RequestId);
            public const string ServiceId = nameof(ServiceId);
            public const string OfferingId = nameof(OfferingId);
            public const string Descending = nameof(Descending);
            public const string OrderBy = nameof(OrderBy);
            public const string Limit = nameof(Limit);
            public const string State = nameof(State);
            public const string StateReason = nameof(StateReason);
            public const string Action = nameof(Action);
            public const string Message = nameof(Message);
            public const string RunbookOwner = nameof(RunbookOwner);
            public const string Reason = nameof(Reason);
            /// <summary>
            /// This is the one parameter whose value differs from its constant name. Code that
            /// matches on the parameter text must use this literal, not the word ExternalId.
            /// </summary>
            public const string ExternalId = "__External_Ref_ID__";
            public const string Purge = nameof(Purge);
            public const string IncludeSecureData = nameof(IncludeSecureData);
        }

        /// <summary>
        /// Display text for the search modes: the three ID choices are two words each, while
        /// Filters and Name are one.
        /// </summary>
        public static class SearchBy
        {
            public const string AttachmentId = "Attachment ID";
            public const string RequestId = "Request ID";
            public const string ServiceId = "Service ID";
            public const string OfferingId = "Offering ID";
            public const string Filters = "Filters";
            public const string Name = "Name";
        }
    }
}
