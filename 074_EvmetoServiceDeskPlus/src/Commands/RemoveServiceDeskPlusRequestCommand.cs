/*
 * Removes service desk requests from a PowerShell pipeline, either by identifier strings or by
 * request objects, and the bound parameter set decides which path runs. Each item is passed to the
 * domain service for removal and then written back to the output. As a result, the output holds
 * exactly the items whose removal returned before any failure.
 */
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Remove, "ServiceDeskPlusRequest", DefaultParameterSetName = _parameterSetNameInputObject)]
    [OutputType(typeof(string), typeof(PSObject))]
    public sealed class RemoveServiceDeskPlusRequestCommand : ServiceDeskPlusCommand
    {
        [Parameter(ParameterSetName = _parameterSetNameRequestId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] RequestId { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true, Position = _mandatoryPosition, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            // Only two parameter sets exist, so anything other than RequestId falls through to the
            // object path, which is also the default set.
            if (ParameterSetName == _parameterSetNameRequestId)
            {
                RemoveByRequestId(domainService);
                return;
            }

            RemoveByInputObject(domainService);
        }

        #endregion

        private void RemoveByRequestId(IDomainService domainService)
        {
            foreach (var id in RequestId)
            {
                domainService.RemoveRequest(id);
                // Each id is written right after its removal, so if a later id throws, the earlier
                // ids have already been emitted.
                WriteObject(id);
            }
        }

        private void RemoveByInputObject(IDomainService domainService)
        {
            foreach (var requestObject in InputObject)
            {
                domainService.RemoveRequest(requestObject);
                WriteObject(requestObject);
            }
        }
    }
}
