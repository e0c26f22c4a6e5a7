/*
 * Updates service desk requests with one set of field values, addressing them by identifier or by
 * request object. The Values hashtable is copied once into a case-insensitive dictionary and
 * reused for every request in the call. The updated results are streamed to output.
 */
using System.Collections;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

using static Evmeto.IntegrationModule.Common.Extensions.HashtableExtensions;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Set, "ServiceDeskPlusRequest", DefaultParameterSetName = _parameterSetNameInputObject)]
    [OutputType(typeof(PSObject))]
    public sealed class SetServiceDeskPlusRequestCommand : ServiceDeskPlusCommand
    {
        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true, Position = _mandatoryPosition, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameRequestId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] RequestId { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true)]
        [Parameter(ParameterSetName = _parameterSetNameRequestId, Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            // OrdinalIgnoreCase means keys such as subject and Subject are looked up as the same
            // field.
            var values = Values.ToDictionary<string, object>(comparer: System.StringComparer.OrdinalIgnoreCase);

            if (ParameterSetName == _parameterSetNameRequestId)
            {
                // Select is deferred, so each update runs only as WriteObject enumerates. Results
                // appear one by one, and an exception halts the rest.
                var result = RequestId.Select(x => domainService.UpdateRequest(x, values));
                WriteObject(result, true);
            }
            else
            {
                var result = InputObject.Select(x => domainService.UpdateRequest(x, values));
                WriteObject(result, true);
            }
        }

        #endregion
    }
}
