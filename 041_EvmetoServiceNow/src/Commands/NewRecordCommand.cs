/*
 * Inserts one record into a ServiceNow table from a hashtable of field values and writes the
 * sys_id the server returns.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.ServiceNow.Domain;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsCommon.New, "ServiceNowRecord")]
    [OutputType(typeof(string))]
    public class NewRecordCommand : ServiceNowCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // The mapper gets no field list here; it is used only to convert the Hashtable into
            // the value map that InsertRecord takes.
            ServiceNowRuntimeMapper mapper = new ServiceNowRuntimeMapper(null);
            var values = mapper.Convert(Values);

            var client = GetServiceNowTableClient(TableName);
            var sysId = client.InsertRecord(values);
            // Writes the single sys_id string, with no enumeration.
            WriteObject(sysId, false);
        }
    }
}
