/*
 * Cmdlet that creates one Helix form entry from the Values hashtable through the base class's
 * EntryMapper, then writes the id it returns to the pipeline.
 */
using System.Collections;
using System.Management.Automation;

namespace Evmeto.BMC.Helix.Itsm.Commands
{
    /// <summary>
    /// Creates a new entry on a BMC Helix form
    /// </summary>
    [CmdletAttribute(VerbsCommon.New, "HelixItsmEntry")]
    [OutputTypeAttribute(typeof(string))]
    public class NewEntryCommand : BaseHelixCommand
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNull()]
        public Hashtable Values { get; set; }

        protected override void DoProcessRecord()
        {
            var id = EntryMapper.Create(Values);
            WriteObject(id);
        }
    }
}
