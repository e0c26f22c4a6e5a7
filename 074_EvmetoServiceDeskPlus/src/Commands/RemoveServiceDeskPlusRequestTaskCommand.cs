/*
 * Removes tasks from service desk requests, either by task objects or by task identifiers under
 * one request. Unlike the sibling remove commands, it runs all removals first. It then writes the
 * whole input collection afterwards, enumerated item by item.
 */
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

using static Evmeto.IntegrationModule.Common.Extensions.EnumerableExtensions;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Remove, "ServiceDeskPlusRequestTask", DefaultParameterSetName = _parameterSetNameInputObject)]
    [OutputType(typeof(string), typeof(PSObject))]
    public sealed class RemoveServiceDeskPlusRequestTaskCommand : ServiceDeskPlusCommand
    {
        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true, Position = _mandatoryPosition, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameTaskId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] TaskId { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameTaskId, Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            if (ParameterSetName == _parameterSetNameTaskId)
            {
                // The lambda closes over RequestId, so every task id in this call is removed from
                // the same request.
                TaskId.ForEach(x => { domainService.RemoveRequestTask(RequestId, x); });
                // Output is written only after the ForEach call returns, so a failure part way
                // means none of this record's ids are emitted.
                WriteObject(TaskId, true);
            }
            else
            {
                InputObject.ForEach(domainService.RemoveRequestTask);
                WriteObject(InputObject, true);
            }
        }

        #endregion
    }
}
