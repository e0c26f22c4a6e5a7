/*
 * Updates notes on service desk requests with a shared set of field values, taking either note
 * objects or note identifiers under one request. Values is converted once into a dictionary with
 * case-insensitive keys. Each note is then updated through the domain service and its result is
 * written out.
 */
using System.Collections;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

using static Evmeto.IntegrationModule.Common.Extensions.HashtableExtensions;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Set, "ServiceDeskPlusRequestNote", DefaultParameterSetName = _parameterSetNameInputObject)]
    [OutputType(typeof(PSObject))]
    public sealed class SetServiceDeskPlusRequestNoteCommand : ServiceDeskPlusCommand
    {
        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true, Position = _mandatoryPosition, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameNoteId, Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        /// <summary>
        /// In the NoteId set, a piped sequence of note ids all target the single RequestId given as
        /// a parameter.
        /// </summary>
        [Parameter(ParameterSetName = _parameterSetNameNoteId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] NoteId { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true)]
        [Parameter(ParameterSetName = _parameterSetNameNoteId, Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            var values = Values.ToDictionary<string, object>(comparer: System.StringComparer.OrdinalIgnoreCase);

            if (ParameterSetName == _parameterSetNameNoteId)
            {
                // Each update runs lazily as WriteObject enumerates the query, so a failing note
                // stops later notes in this record.
                var result = NoteId.Select(x => domainService.UpdateRequestNote(RequestId, x, values));
                WriteObject(result, true);
            }
            else
            {
                var result = InputObject.Select(x => domainService.UpdateRequestNote(x, values));
                WriteObject(result, true);
            }
        }

        #endregion
    }
}
