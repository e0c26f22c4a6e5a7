/*
 * Adds a history entry with the given Action to each request, named by id or by piped request
 * objects, and writes every created entry to the pipeline.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.New, "AutomationRequestHistory", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class NewRequestHistoryCommand : AutomationPortalCommandBase
    {
        /// <summary>
        /// Required in both sets; the same text goes to every request handled in one call.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Action { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationRequest[] InputObject { get; set; } = Array.Empty<AutomationRequest>();

        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int[] RequestId { get; set; }

        protected override void ProcessRecordCore(DomainMapper mapper)
        {
            // In the InputObject set the Ids are read lazily from the request objects as the loop
            // runs.
            var requestIds = IsDefaultParameterSet ? RequestId : InputObject.Select(x => x.Id);

            foreach (var requestId in requestIds)
            {
                var result = mapper.CreateRequestHistory(requestId, Action);
                WriteObject(result);
            }
        }
    }
}
