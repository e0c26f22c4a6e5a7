using System.Management.Automation;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [Cmdlet(
        VerbsCommon.Remove,
        "HaloItsmTicket",
        DefaultParameterSetName = "Default")]
    public sealed class RemoveTicketCommand : HaloItsmCommandBase
    {
        [Alias("ID")]
        [Parameter(
            ParameterSetName = "Default",
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [SmartParameter]
        public int[]? TicketId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the reason for deleting the ticket.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [SmartParameter]
        public string Reason { get; set; } = string.Empty;

        /// <summary>
        /// Processes a single record, and invokes the relevant method on <see cref="DomainMapper"/>.
        /// </summary>
        /// <param name="mapper">The module's internal domain mapping class.</param>
        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            // Each ticket is deleted separately with the same Reason. An exception stops the loop,
            // leaving later IDs in this record untouched.
            foreach (var id in TicketId!)
            {
                mapper.DeleteTicket(id, Reason);
            }
        }
    }
}
