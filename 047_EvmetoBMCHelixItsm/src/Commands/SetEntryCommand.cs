/*
 * Implements the Set-HelixItsmEntry cmdlet. It applies the same Values hashtable through
 * EntryMapper.UpdateEntry to every entry named by ID or given as a piped object, and writes one
 * string per item. Values is mandatory in both parameter sets, while the bound set picks the loop.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.BMC.Helix.Itsm.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Commands
{
    [Cmdlet(VerbsCommon.Set, "HelixItsmEntry", DefaultParameterSetName = Names.ParameterSets.InputObject)]
    [OutputType(typeof(string))]
    public sealed class SetEntryCommand : BaseHelixCommand
    {
        [Parameter(ParameterSetName = Names.ParameterSets.EntryId, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] EntryId { get; set; }

        [Parameter(ParameterSetName = Names.ParameterSets.InputObject, Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void DoProcessRecord()
        {
            // A parameter set name that matches neither case falls through, and nothing is updated
            // or written for that record.
            switch (ParameterSetName)
            {
                case Names.ParameterSets.EntryId:
                    UpdateEntryById();
                    break;
                case Names.ParameterSets.InputObject:
                    UpdateEntryByInputObject();
                    break;
            }
        }

        private void UpdateEntryById()
        {
            foreach (var id in EntryId)
            {
                // The ID is emitted only after UpdateEntry returns, so a failing update writes
                // nothing for this ID or any later ones.
                EntryMapper.UpdateEntry(id, Values);
                WriteObject(id);
            }
        }

        private void UpdateEntryByInputObject()
        {
            foreach (var inputObject in InputObject)
            {
                // In this path the written ID comes back from the mapper rather than from the
                // input.
                var id = EntryMapper.UpdateEntry(inputObject, Values);
                WriteObject(id);
            }
        }
    }
}
