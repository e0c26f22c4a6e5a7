/*
 * Applies the same hashtable of field changes to each given ticket ID and writes each updated
 * ticket as it is returned.
 */
using System;
using System.Collections;
using System.Management.Automation;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.HaloItsm.Commands
{
    [Cmdlet(
        VerbsCommon.Set,
        "HaloItsmTicket")]
    [OutputType(typeof(PSObject))]
    public sealed class SetTicketCommand : HaloItsmCommandBase
    {
        [Alias("ID")]
        [Parameter(
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [SmartParameter]
        [ValidateNotNull]
        public int[]? TicketId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        [SmartParameter(UseValueExpression = true)]
        public Hashtable? Values { get; set; }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            // The dictionary is built once, with case-insensitive keys, and shared by every update
            // in the loop below.
            var values = Values!.ToDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            // Makes one UpdateTicket call and writes one output object per ID, in the order the
            // IDs were given.
            foreach (var id in TicketId!)
            {
                var result = mapper.UpdateTicket(id, values);
                WriteObject(result);
            }
        }
    }
}
