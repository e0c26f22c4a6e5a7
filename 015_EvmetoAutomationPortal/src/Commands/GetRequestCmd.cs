using Evmeto.AutomationPortal.Core.Data;
using System.Collections.Generic;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.AutomationPortal.Extensions;
using Evmeto.AutomationPortal.Domain;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationRequest")]
    [OutputType(typeof(PSObject))]
    public class GetRequestCmd : AutomationPortalCmd
    {

        /// <summary>
        /// In this set the ids are not range-checked and are not taken from the pipeline by value,
        /// only by property name.
        /// </summary>
        [Parameter(ParameterSetName = "ByRequestId", Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [Alias(new string[] { "Request ID" })]
        public int[] RequestId { get; set; }

        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        [ValidateNotNull]
        public PSObject[] Filters { get; set; }

        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// The name given here is resolved to a field id before querying; an empty value means no
        /// ordering field is sent.
        /// </summary>
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public string OrderBy { get; set; }

        /// <summary>
        /// Caps how many requests one filter query returns; 1000 applies when -Limit is not given.
        /// </summary>
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public int Limit { get; set; } = 1000;

        /// <summary>
        /// ParameterSetName picks the lookup path; with no ids bound the ByFilter set applies,
        /// using every filter default.
        /// </summary>
        protected override void DoProcessRecord()
        {
            // Check what the GetBy ParameterSet was
            if (ParameterSetName == "ByRequestId")
            {
                // Get the RequestId
                GetRequestById();
            }
            else
            {
                // Get by filter
                GetRequestByFilter();
            }
        }

        // Gets the request by filter
        private void GetRequestByFilter()
        {
            // Build the filters into an IList
            IList<Filter> filters = FilterBuilder.BuildFilters(Filters);

            // Resolve the OrderBy, if it has been provided
            string orderBy = OrderBy.IsNullOrEmpty() ? "" : FieldIdResolver.Resolve(OrderBy);

            // Get the request that has been requested
            IEnumerable<Request> results = PortalService.GetRequests(filters, orderBy, Ascending, Limit);

            // Output the requests
            foreach (Request result in results)
            {
                // Output the PSObject version of the result
                WriteObject(result.ToPsObject());
            }
        }

        // Gets the request by RequestId
        private void GetRequestById()
        {
            // Secure data is never requested on this path; GetRequestData is the command that can
            // include it.
            foreach (int requestId in RequestId)
            {
                // Get the request that has been requested
                RequestDetails result = PortalService.GetRequest(requestId, false);

                // Output the PSObject version of the result
                WriteObject(result.ToPsObject());
            }
        }
    }
}
