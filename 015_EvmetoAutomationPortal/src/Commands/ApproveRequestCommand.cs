/*
 * Approves automation requests, taking either integer ids or request objects from the pipeline.
 * Each id is passed, in input order, to the mapper that the base class creates, and every result
 * is written straight to the output.
 */
using System.Linq;
using System.Management.Automation;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    /// <summary>
    /// PowerShell cmdlet to approve a <see cref="AutomationRequest"/>.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Approve, "AutomationRequest", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class ApproveRequestCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int[] RequestId { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationRequest[] InputObject { get; set; } = new AutomationRequest[] { };

        /// <inheritdoc />
        protected override void ProcessRecordCore(DomainMapper mapper)
        {
            // The parameter set decides the id source: with InputObject only each object's Id is
            // used. With RequestId, ValidateRange rejects any element below 1 during parameter
            // binding.
            foreach (var request in IsDefaultParameterSet ? RequestId : InputObject.Select(x => x.Id))
            {
                WriteObject(mapper.ApproveRequest(request));
            }
        }
    }
}
