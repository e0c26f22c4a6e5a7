/*
 * Updates one or more ServiceNow records in a table with the same hashtable of field values and
 * writes each updated sys_id.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.ServiceNow.Domain;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsCommon.Set, "ServiceNowRecord")]
    [OutputType(typeof(string))]
    public class SetRecordCommand : ServiceNowCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        [Alias(Names.SysId)]
        public string[] SysId { get; set; }

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            ServiceNowRuntimeMapper mapper = new ServiceNowRuntimeMapper(null);
            // Converted once and reused for every sys_id in the loop.
            var values = mapper.Convert(Values);

            var client = GetServiceNowTableClient(TableName);
            // The same dictionary is mutated on each pass: sys_id is overwritten before every
            // UpdateRecord, so each call targets exactly one record. A "sys_id" key supplied in
            // Values is replaced.
            foreach(var sysId in SysId)
            {
                values["sys_id"] = sysId;
                client.UpdateRecord(values);
                // Written only after UpdateRecord returns, so an exception stops the output at the
                // failing record.
                WriteObject(sysId);
            }
        } 
    }
}
