/*
 * Holds the string constants shared across the module: cmdlet names, Connection hashtable keys,
 * discovery labels, parameter-set names, designer parameter names and the property labels of
 * request output objects. Several other classes repeat these values as literals, so changing one
 * here means changing the matching literal too.
 */
namespace Evmeto.AutomationPortal.Domain
{
   public class Names
   {
      public static class Command
      {
         public const string GetRequestData = "Get-AutomationRequestData";

         public const string GetRequest = "Get-AutomationRequest";
         public const string SetRequest = "Set-AutomationRequest";
         public const string ApproveRequest = "Approve-AutomationRequest";
         public const string RejectRequest = "Deny-AutomationRequest";

         public const string NewRequestHistory = "New-AutomationRequestHistory";
      }

      public static class Configuration
      {
         /// <summary>
         /// The keys ValidateLicense and CreateServiceConfig look up in the Connection hashtable; a
         /// user's hashtable must use these names.
         /// </summary>
         public const string LicenseKey = "LicenseKey";
         public const string PortalUrl = "PortalUrl";
         public const string TenantId = "TenantId";
         public const string ClientId = "ClientId";
         public const string Username = "Username";
         public const string Password = "Password";
         public const string ClientSecret = "ClientSecret";
      }

      public static class Discovery
      {
         public const string SearchBy = "Search By";
         public const string RequestId = "Request ID";
         public const string Filters = "Filters";
      }

      public static class ParameterSet
      {
         /// <summary>
         /// RejectRequestFinalizer selects this set with the literal "Default".
         /// </summary>
         public const string Default = "Default";
         public const string ByFilter = "ByFilter";
         public const string ByRequestId = "ByRequestId";
      }

      public static class Parameters
      {
         public const string Connection = "Connection";

         public const string Service = "Service";
         public const string Offering = "Offering";
         public const string OfferingFolder = "Offering Folder";
         /// <summary>
         /// Same text as the ApproveRequestCmd alias and the "Request ID" output property, which is
         /// what lets request objects bind to RequestId by property name.
         /// </summary>
         public const string RequestId = "Request ID";

         public const string Ascending = "Ascending";
         public const string OrderBy = "Order By";
         public const string Limit = "Limit";

         public const string State = "State";
         public const string StateReason = "State Reason";
         public const string Message = "Message";
         public const string RunbookOwner = "Runbook Owner";
        
         public const string Reason = "Reason";

         public const string Action = "Action";
         public const string IncludeSecureData = "Include Secure Data";
      }

      public static class RequestFields
      {
         /// <summary>
         /// These labels equal the literals used in RequestExtensions.ToPsObject. Many of them are
         /// also accepted as filter names, because FieldIdResolver ignores case (for example
         /// "Service ID" matches "Service Id").
         /// </summary>
         public const string CanApprove = "Can Approve";
         public const string Created = "Created";
         public const string Updated = "Updated";
         public const string CanSetRejectReason = "Can Set Reject Reason";
         public const string ExternalId = "External ID";
         public const string Message = "Message";
         public const string OfferingId = "Offering ID";
         public const string OfferingName = "Offering Name";
         public const string RequestId = "Request ID";
         public const string RequestedBy = "Requested By";
         public const string RequiresApproval = "Requires Approval";
         public const string RunbookOwner = "Runbook Owner";
         public const string ServiceId = "Service ID";
         public const string ServiceName = "Service Name";
         public const string State = "State";
         public const string StateReason = "State Reason";
         public const string Tag = "Tag";
         public const string TimeSaved = "Time Saved";
      }
   }
}
