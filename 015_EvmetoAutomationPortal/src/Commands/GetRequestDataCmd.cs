/*
 * Fetches each given or piped request id's details, optionally with secure data, checks each
 * against an expected offering when one is passed, and writes each as a PSObject.
 */
using Evmeto.AutomationPortal.Core.Data;
using System.Management.Automation;
using System.Security;
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.AutomationPortal.Extensions;
using Evmeto.AutomationPortal.Domain;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationRequestData")]
    [OutputType(typeof(PSObject))]
    public class GetRequestDataCmd : AutomationPortalCmd
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        [Alias(new string[] { "Request ID" })]
        public int[] RequestId { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int ValidateOfferingId { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter IncludeSecureData { get; set; }

        protected override void DoProcessRecord()
        {
            // Ids are handled in order, and a thrown mismatch ends the loop, so later ids in the
            // same array are neither fetched nor written.
            foreach (int requestId in RequestId)
            {
                RequestDetails result = PortalService.GetRequest(requestId, IncludeSecureData.IsPresent);

                // If validating the offering
                if (MyInvocation.BoundParameters.ContainsKey("ValidateOfferingId"))
                {
                    // The bound-parameter check above keeps the unset default of 0 out of this
                    // comparison; a request with OfferingId 7 checked against 5 is thrown instead
                    // of written.
                    if(result.OfferingId != ValidateOfferingId)
                    {
                        throw ExceptionFactory.RequestHasInvalidOffering(result, ValidateOfferingId);
                    }
                }
                WriteObject(result.ToPsObject());
            }
        }
    }
}
