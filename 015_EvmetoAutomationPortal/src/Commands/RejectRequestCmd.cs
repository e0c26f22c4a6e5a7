/*
 * Moves each given request to the "Rejected" state through the portal service, attaching an
 * optional reason, and writes the id of each updated request.
 */
using Evmeto.AutomationPortal.Core.Data;
using System.Management.Automation;
using System.Security;

using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsLifecycle.Deny, "AutomationRequest")]
    [OutputType(typeof(string))]
    public class RejectRequestCmd : AutomationPortalCmd
    {

        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        [Alias(new string[] { "Request ID" })]
        public int[] RequestId { get; set; }

        /// <summary>
        /// Unvalidated, so it may be null or empty; such a value is not sent as a reason.
        /// </summary>
        [Parameter(Mandatory = false)]
        public string Reason { get; set; }

        protected override void DoProcessRecord()
        {
            foreach (int requestId in RequestId)
            {
                // Create the resource to update the object with
                UpdateRequestResource resource = new UpdateRequestResource()
                {
                    State = "Rejected"
                };

                // StateReason is set only for a non-empty Reason, so otherwise the property is
                // left unassigned rather than set to an empty string.
                if (!(Reason.IsNullOrEmpty()))
                {
                    resource.StateReason = Reason;
                }

                // Update the object
                Request result = PortalService.UpdateRequest(requestId, resource);

                // Output the updated object's id
                WriteObject(result.Id);
            }
        }
    }
}
