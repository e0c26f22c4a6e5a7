/*
 * Updates each given request with whichever of state, state reason, message and runbook owner were
 * supplied, making one update call per id and writing the id returned for each. The resource is
 * rebuilt from the same parameters for every id, so all ids in one call receive identical values.
 */
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using System.Management.Automation;
using System.Security;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Set, "AutomationRequest")]
    [OutputType(typeof(string))]
    public class SetRequestCmd : AutomationPortalCmd
    {

        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        [Alias(new string[] { "Request ID" })]
        public int[] RequestId { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string State { get; set; }

        [Parameter(Mandatory = false)]
        [Alias(new string[] { "State Reason" })]
        public string StateReason { get; set; }

        [Parameter(Mandatory = false)]
        public string Message { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        [Alias(new string[] { "Runbook Owner" })]
        public string RunbookOwner { get; set; }

        protected override void DoProcessRecord()
        {
            // State and RunbookOwner are copied as they stand, so an omitted one stays null in the
            // resource.
            foreach (int requestId in RequestId)
            {
                // Create the resource to update the object with
                UpdateRequestResource resource = new UpdateRequestResource()
                {
                    State = State,
                    RunbookOwner = RunbookOwner
                };

                // Message is set only when the parameter was bound; passing it as null or empty
                // sends "" explicitly, while omitting it leaves the property unassigned.
                if (MyInvocation.BoundParameters.ContainsKey("Message"))
                {
                    resource.Message = string.IsNullOrEmpty(Message) ? "" : Message;
                }

                // Unlike Message, an empty StateReason is treated the same as not given.
                if (!StateReason.IsNullOrEmpty())
                {
                    resource.StateReason = StateReason;
                }

                // Update the object
                Request result = PortalService.UpdateRequest(requestId, resource);

                // Output the updated object's id
                WriteObject(result.Id);
            }
        }
    }
}
