/*
 * Implements Set-SolarWindsRecord, which applies one Hashtable of values to every given record of
 * a resolved type and writes each ID after its update call returns.
 */
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    [Cmdlet(VerbsCommon.Set, "SolarWindsRecord")]
    [OutputType(typeof(long))]
    public class SetRecordCommand : SolarWindsCommand
    {
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        public string RecordType { get; set; }

        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        public long[] RecordId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            ISolarWindsService service = new SolarWindsService(GetServiceConfig());
            ModuleConfig moduleConfig = ModuleConfig.Create(service);
            ObjectDef objectDef = moduleConfig.GetObjectDef(RecordType);
            IList<CustomField> customFields = service.GetCustomFields(objectDef.RecordType);
            SolarWindsInputMapper inputMapper = new SolarWindsInputMapper(RecordType, customFields, moduleConfig);
            // Values are mapped once, using the type's custom field definitions, and the same
            // mapped dictionary goes to every UpdateRecord call, so all IDs receive identical
            // changes.
            IDictionary<string, object> mappedValues = inputMapper.Convert(Values);

            // An exception from the service ends the loop, after the earlier IDs have already had
            // their updates sent and their IDs written.
            foreach (long id in RecordId)
            {
                service.UpdateRecord(objectDef.RecordType, id, mappedValues);
                WriteObject(id);
            }
        }
    }
}
