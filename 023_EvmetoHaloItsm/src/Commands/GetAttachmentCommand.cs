/*
 * Lists the attachments of one ticket through the domain mapper and writes each attachment to the
 * pipeline as a separate record.
 */
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [System.Management.Automation.Cmdlet("Get", "HaloItsmAttachment", DefaultParameterSetName = "Default")]
    [System.Management.Automation.OutputType(typeof(Attachment))]
    public sealed class GetAttachmentCommand : HaloItsmCommandBase
    {
        /// <summary>
        /// The ID alias lets a piped object bind through an ID property as well as TicketId, and
        /// each piped value runs ProcessRecord once.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Alias("ID")]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public int TicketId { get; set; }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            var attachments = mapper.ListAttachments(TicketId);
            WriteObject(attachments, true);
        }
    }
}
