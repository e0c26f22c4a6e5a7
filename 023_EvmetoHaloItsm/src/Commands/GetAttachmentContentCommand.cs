/*
 * Fetches the raw content of one attachment by its ID and emits it as a single byte array.
 */
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [System.Management.Automation.Cmdlet("Get", "HaloItsmAttachmentContent", DefaultParameterSetName = "Default")]
    [System.Management.Automation.OutputType(typeof(byte[]))]
    public sealed class GetAttachmentContentCommand : HaloItsmCommandBase
    {
        /// <summary>
        /// Binds from a piped number or from an object's AttachmentId or ID property.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Alias("ID")]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public int AttachmentId { get; set; }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            var content = mapper.GetAttachmentContent(AttachmentId);
            // Passing false keeps the byte array as one output object instead of enumerating it
            // into separate bytes.
            WriteObject(content, false);
        }
    }
}
