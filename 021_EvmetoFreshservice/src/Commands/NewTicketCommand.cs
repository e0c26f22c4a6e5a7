/*
 * Creates one ticket from a hashtable of field values and writes the new ticket's id. The
 * hashtable is converted against the fields allowed at creation, either for the given workspace
 * or, when WorkspaceId is omitted and stays 0, the workspace-independent ones.
 */
using System;
using System.Collections;
using System.Linq;
using System.Management.Automation;
using Evmeto.Freshservice.Extensions;

namespace Evmeto.Freshservice.Commands
{
    [Cmdlet(VerbsCommon.New, "FreshserviceTicket")]
    [OutputType(typeof(long))]
    public class NewTicketCommand
        : FreshserviceCommand
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public Hashtable Values { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        public long WorkspaceId { get; set; }

        protected override void ProcessFreshserviceRecord()
        {
            var fields = WorkspaceId > 0
                             ? Service.GetTicketFields(WorkspaceId).Where(f => f.CanCreate).ToList()
                             : Service.GetTicketFields().Where(f => f.CanCreate).ToList();

            var data = Values.ToRuntimeDictionary()
                             .ToFreshserviceInputs(fields);

            // workspace_id is added after the conversion step, so it does not pass through
            // ToFreshserviceInputs. It is sent only when a workspace was given.
            if (WorkspaceId > 0)
            {
                data.Add("workspace_id", WorkspaceId);
            }

            var result = Service.CreateTicket(data);

            WriteObject((long)result["id"]);
        }
    }
}
