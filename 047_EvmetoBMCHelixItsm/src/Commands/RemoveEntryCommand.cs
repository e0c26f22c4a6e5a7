/*
 * Implements the Remove-HelixItsmEntry cmdlet. It passes each entry ID or piped object to
 * EntryMapper.RemoveEntry and writes one string per item to the pipeline. The parameter set that
 * PowerShell binds decides which of the two loops runs, and input-object mode is the default.
 */
using System.Management.Automation;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Commands
{
    [Cmdlet(VerbsCommon.Remove, "HelixItsmEntry", DefaultParameterSetName = Names.ParameterSets.InputObject)]
    [OutputType(typeof(string))]
    public sealed class RemoveEntryCommand : BaseHelixCommand
    {
        [Parameter(ParameterSetName = Names.ParameterSets.EntryId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] EntryId { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.InputObject, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        protected override void DoProcessRecord()
        {
            switch (ParameterSetName)
            {
                case Names.ParameterSets.EntryId:
                    RemoveEntryById();
                    break;
                case Names.ParameterSets.InputObject:
                    RemoveEntryByInputObject();
                    break;
            }
        }

        private void RemoveEntryById()
        {
            foreach (var id in EntryId)
            {
                // The ID is written only after RemoveEntry returns. If that call throws, neither
                // this ID nor any later one in the array is emitted.
                EntryMapper.RemoveEntry(id);
                WriteObject(id);
            }
        }

        private void RemoveEntryByInputObject()
        {
            foreach (var inputObject in InputObject)
            {
                // The string written here is whatever RemoveEntry returns for the object, called
                // with RemoveEntryOptions.None; it is not read from the object locally.
                var id = EntryMapper.RemoveEntry(inputObject, RemoveEntryOptions.None);
                WriteObject(id);
            }
        }
    }
}
