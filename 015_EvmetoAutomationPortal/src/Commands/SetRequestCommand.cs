/*
 * Updates automation requests named by id or by piped request objects. One UpdateRequestData is
 * filled from Message, RunbookOwner, StateReason and State before the loop, and the same object is
 * passed to UpdateRequest for every id. Each updated request is then written to the pipeline.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Set, "AutomationRequest", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class SetRequestCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationRequest[] InputObject { get; set; } = Array.Empty<AutomationRequest>();

        /// <summary>
        /// Message, RunbookOwner, State and StateReason all default to an empty string, so any that
        /// are not given reach UpdateRequestData as empty strings rather than null.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Can be left out, but if given it must be non-empty.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string RunbookOwner { get; set; } = string.Empty;

        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int[] RequestId { get; set; }

        /// <summary>
        /// Only the listed values pass binding, in any letter case; the text is kept as typed, so
        /// "closed" passes unchanged.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [ValidateSet("Approved", "Closed", "Complete", "Failed", "In Progress", "New", "Pending Approval",
            "Rejected", IgnoreCase = true)]
        public string State { get; set; } = string.Empty;

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public string StateReason { get; set; } = string.Empty;

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            // Built once, outside the loop, so every request in the call gets the same update
            // values.
            var updateRequestData = new UpdateRequestData
                                    {
                                        Message = Message,
                                        RunbookOwner = RunbookOwner,
                                        StateReason = StateReason,
                                        State = State
                                    };

            var requestIds = IsDefaultParameterSet ? RequestId : InputObject.Select(x => x.Id);

            foreach (var requestId in requestIds)
            {
                var result = mapper.UpdateRequest(requestId, updateRequestData);
                WriteObject(result);
            }
        }
    }
}
