/*
 * Denies automation requests through the domain mapper and writes each denial result to the
 * pipeline. Requests are named either by id in the default set or by piped request objects, whose
 * Id values are used. The same Reason goes with every id.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsLifecycle.Deny, "AutomationRequest", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class DenyRequestCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationRequest[] InputObject { get; set; } = Array.Empty<AutomationRequest>();

        /// <summary>
        /// Optional in both sets; when it is left out it stays null, and null is what DenyRequest
        /// receives.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Reason { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int[] RequestId { get; set; }

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            // Select is lazy, so each request's Id is read only as the loop reaches it.
            var requestIds = IsDefaultParameterSet ? RequestId : InputObject.Select(x => x.Id);

            foreach (var requestId in requestIds)
            {
                WriteObject(mapper.DenyRequest(requestId, Reason));
            }
        }
    }
}
