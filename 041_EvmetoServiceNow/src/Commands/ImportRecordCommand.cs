/*
 * Cmdlet that inserts one row into an import set table and writes one ImportRecordResponse per
 * table detail returned. The runtime mapper converts the Values hashtable into a string-keyed
 * dictionary. An ImportSetService built on the shared RestClient sends it, and each returned
 * TableDetails is copied field by field into an output object.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.ServiceNow.Data;
using Evmeto.ServiceNow.Domain;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using static Evmeto.IntegrationLibrary.ServiceNow.Service.InsertImportSetResponse;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsData.Import, "ServiceNowRecord")]
    [OutputType(typeof(string))]
    public class ImportRecordCommand : ServiceNowCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        /// <inheritdoc />
        protected override void ProcessRecord()
        {
            ValidateLicense();
            var queryBuilder = new ServiceNowRuntimeMapper(null);
            IDictionary<string, object> values = queryBuilder.Convert(Values);
            var importSetService = new ImportSetService(RestClient);
            // .Result blocks until the asynchronous insert finishes, and a failure inside the task
            // surfaces here as an exception.
            var response = importSetService.InsertImportSet(TableName, values).Result;
            foreach (TableDetails table in response)
            {
                var importRecordResponse = new ImportRecordResponse
                {
                    Table = table.Table,
                    SysId = table.SysId,
                    DisplayName = table.DisplayName,
                    DisplayValue = table.DisplayValue,
                    Status = table.Status,
                    StatusMessage = table.StatusMessage,
                };
                WriteObject(importRecordResponse);
            }
        }
    }
}
