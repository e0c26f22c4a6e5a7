using System.Management.Automation;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [Cmdlet(
        VerbsCommon.Remove,
        "HaloItsmAttachment",
        DefaultParameterSetName = "Default")]
    public sealed class RemoveAttachmentCommand : HaloItsmCommandBase
    {
        [Alias("ID")]
        [Parameter(
            ParameterSetName = "Default",
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [SmartParameter]
        public int[]? AttachmentId { get; set; }

        /// <summary>
        /// Processes a single record, and invokes the relevant method on <see cref="DomainMapper"/>.
        /// </summary>
        /// <param name="mapper">The module's internal domain mapping class.</param>
        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            // Each ID is deleted in its own call, in array order. If one delete throws, the
            // remaining IDs in this record are not processed.
            foreach (var id in AttachmentId!)
            {
                mapper.DeleteAttachment(id);
            }
        }
    }
}
