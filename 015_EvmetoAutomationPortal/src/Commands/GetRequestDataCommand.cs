/*
 * Gets the data of a single request. The request is named either by a numeric ID or by a piped
 * AutomationRequest. Both paths end in one mapper call, and its result is written to the pipeline.
 */
using Evmeto.AutomationPortal.Core.Data;
using System;
using System.Management.Automation;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationRequestData", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetRequestDataCommand : AutomationPortalCommandBase
    {
        /// <summary>
        /// The range check rejects 0 and negative IDs before the mapper is called.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int RequestId { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationRequest InputObject { get; set; }

        /// <summary>
        /// Declared in both sets, so either way of naming a request can include secure data.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public SwitchParameter IncludeSecureData { get; set; }

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            // The parameter set name is compared case-insensitively; any other set uses the Id of
            // InputObject.
            var requestId = "Default".Equals( ParameterSetName, StringComparison.OrdinalIgnoreCase ) ? RequestId : InputObject.Id;
            var data = mapper.GetRequestData( requestId, IncludeSecureData );
            WriteObject( data );
        }
    }
}
