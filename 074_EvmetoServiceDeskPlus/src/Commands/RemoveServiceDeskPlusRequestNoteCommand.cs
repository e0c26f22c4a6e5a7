/*
 * Removes notes from service desk requests, either from note objects or from note identifiers
 * paired with one request identifier. The parameter set chosen at binding time decides the path.
 * In the identifier path, every note id in one call is removed under the same RequestId. Each item
 * is written to output after its removal returns.
 */
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Remove, "ServiceDeskPlusRequestNote", DefaultParameterSetName = _parameterSetNameInputObject)]
    [OutputType(typeof(string), typeof(PSObject))]
    public sealed class RemoveServiceDeskPlusRequestNoteCommand : ServiceDeskPlusCommand
    {
        [Parameter(ParameterSetName = _parameterSetNameInputObject, Mandatory = true, Position = _mandatoryPosition, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        [Parameter(ParameterSetName = _parameterSetNameNoteId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] NoteId { get; set; }

        /// <summary>
        /// RequestId is a single string and takes no pipeline input, so a piped list of note ids
        /// all belong to one request.
        /// </summary>
        [Parameter(ParameterSetName = _parameterSetNameNoteId, Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        #region Overrides of ServiceDeskPlusCommand

        /// <inheritdoc />
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            if (ParameterSetName == _parameterSetNameNoteId)
            {
                RemoveByNoteId(domainService);
                return;
            }

            RemoveByInputObject(domainService);
        }

        #endregion

        private void RemoveByInputObject(IDomainService domainService)
        {
            foreach (var noteObject in InputObject)
            {
                domainService.RemoveRequestNote(noteObject);
                WriteObject(noteObject);
            }
        }

        private void RemoveByNoteId(IDomainService domainService)
        {
            foreach (var noteId in NoteId)
            {
                // Note ids are emitted, not the request id, so the output matches the removed
                // notes one to one.
                domainService.RemoveRequestNote(RequestId, noteId);
                WriteObject(noteId);
            }
        }
    }
}
