/*
 * Deletes requests named by id or by piped request objects, calling RemoveRequest once per id with
 * the same Purge flag, and writes nothing to the pipeline.
 */
using System.Management.Automation;
using System.Linq;
using Evmeto.AutomationPortal.Core.Data;
using System;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Remove, "AutomationRequest", DefaultParameterSetName = "Default")]
    public sealed class RemoveRequestCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int[] RequestId { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationRequest[] InputObject { get; set; } = Array.Empty<AutomationRequest>();

        /// <summary>
        /// Off unless given; its value is passed unchanged to every RemoveRequest call.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public SwitchParameter Purge { get; set; } = false;

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            // The default set reads RequestId, and the InputObject set takes each request's Id.
            var requestIds = IsDefaultParameterSet ? RequestId : InputObject.Select(x => x.Id);
            foreach (var requestId in requestIds)
            {
                mapper.RemoveRequest(requestId, Purge);
            }
        }
    }
}
