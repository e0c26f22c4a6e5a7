/*
 * Implements New-SolarWindsComment, which adds the same comment text to each given record of a
 * resolved record type and writes the long that CreateComment returns for each one. The service
 * and ObjectDef are built once per ProcessRecord call and shared by all IDs in RecordId. If a call
 * throws, the comments for earlier IDs have already been sent.
 */
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using System.Management.Automation;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    [Cmdlet(VerbsCommon.New, "SolarWindsComment")]
    [OutputType(typeof(long))]
    public class NewCommentCommand : SolarWindsCommand
    {
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        public string RecordType { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        public long[] RecordId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Comment { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            ISolarWindsService service = new SolarWindsService(GetServiceConfig());
            ObjectDef objectDef = ModuleConfig.Create(service).GetObjectDef(RecordType);
            foreach (long id in RecordId)
            {
                long value = service.CreateComment(objectDef.RecordType, id, Comment);
                WriteObject(value);
            }
        }
    }
}
