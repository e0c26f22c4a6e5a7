/*
 * Updates tasks of service desk requests, identified either by task objects or by task ids beneath
 * one request. A single case-insensitive copy of Values is shared across all tasks in the call.
 * Each updated task returned by the domain service is written to output.
 */
using System.Collections;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

using static Evmeto.IntegrationModule.Common.Extensions.HashtableExtensions;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Set, "ServiceDeskPlusRequestTask", DefaultParameterSetName = _parameterSetNameInputObject)]
    [OutputType(typeof(PSObject))]
    public sealed class SetServiceDeskPlusRequestTaskCommand : ServiceDeskPlusCommand
    {
        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true, Position = _mandatoryPosition, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameTaskId, Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        /// <summary>
        /// TaskId takes pipeline input while RequestId does not, so every task id in one invocation
        /// is resolved against the same request.
        /// </summary>
        [Parameter(ParameterSetName = _parameterSetNameTaskId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] TaskId { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true)]
        [Parameter(ParameterSetName = _parameterSetNameTaskId, Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            var values = Values.ToDictionary<string, object>(comparer: System.StringComparer.OrdinalIgnoreCase);

            if (ParameterSetName == _parameterSetNameTaskId)
            {
                // The Select is deferred, so WriteObject with enumeration on drives each update.
                // Results are emitted in input order, and processing stops at the first exception.
                var result = TaskId.Select(x => domainService.UpdateRequestTask(RequestId, x, values));
                WriteObject(result, true);
            }
            else
            {
                var result = InputObject.Select(x => domainService.UpdateRequestTask(x, values));
                WriteObject(result, true);
            }
        }

        #endregion
    }
}
