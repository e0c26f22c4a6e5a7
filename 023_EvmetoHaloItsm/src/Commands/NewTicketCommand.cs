/*
 * Creates one ticket of the given type from a hashtable of field values and writes the created
 * ticket. The hashtable can arrive from the pipeline, and each record creates a separate ticket.
 */
using System;
using System.Collections;
using System.Management.Automation;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.HaloItsm.Commands
{
    [Cmdlet(
        VerbsCommon.New,
        "HaloItsmTicket",
        DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class NewTicketCommand : HaloItsmCommandBase
    {
        [ValidateNotNull]
        [Parameter(
            Mandatory = true,
            ParameterSetName = "Default")]
        public int TicketType { get; set; }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            // Keys are compared without regard to case; when Values is omitted it is an empty
            // hashtable, giving an empty dictionary.
            var values = Values.ToDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var result = mapper.CreateTicket(TicketType, values);
            WriteObject(result);
        }

        [Parameter(Mandatory = false, ParameterSetName = "Default", ValueFromPipeline = true)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        [SmartParameter(UseValueExpression = true)]
        public Hashtable Values { get; set; } = new Hashtable();
    }
}
