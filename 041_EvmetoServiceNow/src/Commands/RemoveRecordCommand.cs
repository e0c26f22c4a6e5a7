/*
 * Cmdlet that deletes records from one table by sys ID and writes each deleted ID back to the
 * pipeline.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using System.Management.Automation;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsCommon.Remove, "ServiceNowRecord")]
    public class RemoveRecordCommand : ServiceNowCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [Alias("Sys ID")]
        [ValidateNotNullOrEmpty]
        public string[] SysId { get; set; }

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        /// <inheritdoc />
        protected override void ProcessRecord()
        {
            ValidateLicense();
            IServiceNowTableClient tableClient = GetServiceNowTableClient(TableName);

            // IDs are handled in order, and each is written only after its DeleteRecord call
            // returns, so if one throws, the IDs already written are those whose calls completed.
            foreach (var sysId in SysId)
            {
                tableClient.DeleteRecord(sysId);
                WriteObject(sysId);
            }
        }
    }
}
