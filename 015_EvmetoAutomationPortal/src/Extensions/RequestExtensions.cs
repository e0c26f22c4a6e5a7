/*
 * Flattens a portal request into a PowerShell object with a fixed set of labeled properties, in
 * the order they are added here. The labels match Names.RequestFields. The "Request ID" property
 * lets the output be piped into Approve-AutomationRequest, which binds it to RequestId by property
 * name.
 */
using EnsureThat;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Extensions
{
   public static class RequestExtensions
   {
      public static PSObject ToPsObject(this Request request)
      {
         Ensure.Any.IsNotNull(request, nameof(request));

         var psObj = new PSObject();
         psObj.Properties.Add(new PSNoteProperty("Can Approve", request.CanApprove));
         psObj.Properties.Add(new PSNoteProperty("Created", request.Created));
         psObj.Properties.Add(new PSNoteProperty("Can Set Reject Reason", request.CanSetRejectReason));
         psObj.Properties.Add(new PSNoteProperty("External ID", request.ExternalId));
         psObj.Properties.Add(new PSNoteProperty("Message", request.Message));
         psObj.Properties.Add(new PSNoteProperty("Offering ID", request.OfferingId));
         psObj.Properties.Add(new PSNoteProperty("Offering Name", request.OfferingName));
         // Exposes Id under "Request ID", the name the approve cmdlet's alias accepts and
         // FieldIdResolver resolves to "id".
         psObj.Properties.Add(new PSNoteProperty("Request ID", request.Id));
         psObj.Properties.Add(new PSNoteProperty("Requested By", request.RequestedBy));
         psObj.Properties.Add(new PSNoteProperty("Requires Approval", request.RequiresApproval));
         psObj.Properties.Add(new PSNoteProperty("Runbook Owner", request.RunbookOwner));
         psObj.Properties.Add(new PSNoteProperty("Service ID", request.ServiceId));
         psObj.Properties.Add(new PSNoteProperty("Service Name", request.ServiceName));
         psObj.Properties.Add(new PSNoteProperty("State", request.State));
         psObj.Properties.Add(new PSNoteProperty("State Reason", request.StateReason));
         psObj.Properties.Add(new PSNoteProperty("Tag", request.Tag));
         psObj.Properties.Add(new PSNoteProperty("Updated", request.Updated));
         return psObj;
      }
   }
}
