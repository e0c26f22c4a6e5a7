/*
 * Adds a history entry, tagged with the optional Action, to each given request and writes the
 * request id carried by each entry the service returns.
 */
using Evmeto.AutomationPortal.Core.Data;
using System;
using System.Management.Automation;
using System.Security;

using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.New, "AutomationRequestHistory")]
    [OutputType(typeof(string))]
    public class NewRequestHistoryCmd : AutomationPortalCmd
    {

        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        [Alias(new string[] { "Request ID" })]
        public int[] RequestId { get; set; }

        /// <summary>
        /// Validation applies only when Action is supplied; when it is omitted, each resource is
        /// built with a null Action.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Action { get; set; }

        protected override void DoProcessRecord()
        {
            // Each id gets its own resource and service call, so three ids produce three history
            // entries and three output ids.
            foreach (int requestId in RequestId)
            {
                // Create the resource to create the history entry with
                NewRequestHistoryResource updateResource = new NewRequestHistoryResource()
                {
                    RequestId = requestId,
                    Action = Action
                };

                // Create the object
                RequestHistory result = PortalService.CreateRequestHistory(updateResource);

                // Output the new object's request id
                WriteObject(result.RequestId);
            }
        }
    }
}
