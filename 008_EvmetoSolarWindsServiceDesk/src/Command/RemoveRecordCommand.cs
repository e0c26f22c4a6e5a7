/*
 * Implements Remove-SolarWindsRecord, which deletes each given record of a resolved type in turn
 * and writes its ID after the delete call returns. The output therefore lists only IDs whose
 * DeleteRecord did not throw, and an exception stops the loop after the earlier deletions were
 * requested.
 */
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using System.Management.Automation;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    [Cmdlet(VerbsCommon.Remove, "SolarWindsRecord")]
    [OutputType(typeof(long))]
    public class RemoveRecordCommand : SolarWindsCommand
    {
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        public string RecordType { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        public long[] RecordId { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            ISolarWindsService service = new SolarWindsService(GetServiceConfig());
            ObjectDef objectDef = ModuleConfig.Create(service).GetObjectDef(RecordType);
            foreach (long id in RecordId)
            {
                service.DeleteRecord(objectDef.RecordType, id);
                WriteObject(id);
            }
        }
    }
}
