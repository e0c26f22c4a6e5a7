/*
 * Implements Approve-AutomationRequest. Request IDs can come as arguments or from the pipeline.
 * For each one, it sends an update that sets the request's state to "Approved", using the portal
 * service the base class prepared, and then writes out the ID of the returned request.
 */
using System.Management.Automation;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Domain;

namespace Evmeto.AutomationPortal.Commands
{
   [Cmdlet(VerbsLifecycle.Approve, "AutomationRequest")]
   [OutputType(typeof(string))]
   public class ApproveRequestCmd : AutomationPortalCmd
   {
      [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
      [ValidateNotNull]
      [ValidateRange(1, int.MaxValue)]
      [Alias("Request ID")]
      public int[] RequestId { get; set; }

      protected override void DoProcessRecord()
      {
         foreach (int eachId in RequestId)
         {
            var resource = new UpdateRequestResource {State = "Approved"};
            var updatedRequest = base.PortalService.UpdateRequest(eachId, resource);
            WriteObject(updatedRequest.Id);
         }
      }
   }
}
