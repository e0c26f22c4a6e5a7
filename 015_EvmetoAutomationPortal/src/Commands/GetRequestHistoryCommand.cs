/*
 * Lists the history entries of one request, named by id or by a piped request object. Limit,
 * Descending, OrderBy and Filters apply in both sets and are copied into the options callback
 * passed to ListRequestHistory. The result is enumerated onto the pipeline entry by entry.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationRequestHistory", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetRequestHistoryCommand : AutomationPortalCommandBase
    {
        /// <summary>
        /// Defaults to an empty array, so when no filters are given BuildFilters receives empty
        /// input.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [ValidateNotNull]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public SwitchParameter Descending { get; set; }

        /// <summary>
        /// Defaults to 500 entries when not given.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public int Limit { get; set; } = 500;

        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public int RequestId { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationRequest InputObject { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public string OrderBy { get; set; } = "ID";

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            // IsDefaultParameterSet picks the bound RequestId; otherwise the piped request's Id is
            // used.
            var requestId = IsDefaultParameterSet ? RequestId : InputObject.Id;
            var result = mapper.ListRequestHistory(requestId, options =>
            {
                options.Limit = Limit;
                options.Descending = Descending;
                // OrderBy defaults to "ID" and is resolved against the history entry type.
                options.OrderBy = ResolveSortOrder<AutomationRequestHistory>(OrderBy);
                options.Filters = Internal.FilterBuilder<AutomationRequestHistory>.BuildFilters(Filters).ToList();
            });
            
            WriteObject(result, true);
        }
    }
}
