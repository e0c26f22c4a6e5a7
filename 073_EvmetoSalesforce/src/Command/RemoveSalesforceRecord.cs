/*
 * Implements Remove-SalesforceRecord, which deletes records of one object type given either as ID
 * strings or as piped objects. Piped objects are reduced to IDs by reading the property named
 * after the ID field's label. Both paths then share one delete loop that writes each deleted ID to
 * the pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.Salesforce.Common;

namespace Evmeto.Salesforce.Command
{
    #region Class: RemoveSalesforceRecord
    [Cmdlet(VerbsCommon.Remove, "SalesforceRecord", SupportsShouldProcess=false), OutputType(typeof(string))]
    public class RemoveSalesforceRecord : SalesforceCmdlet
    {
        #region Parameters: ObjectType
        [Parameter(Mandatory = true), ValidateNotNull]
        public string ObjectType { get; set; }
        #endregion

        #region Parameters: RecordId
        [Parameter(ParameterSetName = Names.ParameterSet.Default, Mandatory = true), ValidateNotNull, AllowEmptyCollection]
        public string[] RecordId { get; set; }
        #endregion

        #region Parameters: InputObject
        /// <summary>
        /// With ValueFromPipeline, ProcessRecord runs once per piped batch, so each run builds its
        /// own service and looks up the schema again.
        /// </summary>
        [Parameter(ParameterSetName = Names.ParameterSet.InputObject, Mandatory = true, ValueFromPipeline = true), ValidateNotNull, AllowEmptyCollection]
        public PSObject[] InputObject { get; set; }
        #endregion

        #region Method: ProcessRecord()
        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = CreateService(Connection);

            if (ParameterSetName == Names.ParameterSet.InputObject)
                DeleteRecords(InputObject, service);
            else
                DeleteRecords(RecordId, service);
        }
        #endregion

        #region Method: DeleteRecords()
        private void DeleteRecords(IEnumerable<PSObject> psObjects, ISalesforceService service)
        {
            // Objects without the ID property, or with a null or empty value, are dropped
            // silently, so they are neither deleted nor reported.
            IEnumerable<string> ids = GetRecordIds(ObjectType, psObjects, service);
            DeleteRecords(ids, service);
        }
        #endregion

        #region Method: DeleteRecords()
        private void DeleteRecords(IEnumerable<string> recordIds, ISalesforceService service)
        {
            if (recordIds == null)
                throw new ArgumentNullException("recordIds");

            // Materialising the IDs runs the lazy GetRecordIds query once. It also gives the count
            // that decides whether a failure is rethrown.
            var records = recordIds.ToList();

            foreach (string recordId in records)
            {
                try
                {
                    service.DeleteRecord(ObjectType, recordId);
                    WriteObject(recordId, false);
                }
                catch (Exception ex)
                {
                    // If the exception is thrown for a single record, pass it up. If the exception is thrown for
                    // multiple records, assume that one or more of them is broken but the others are fine, so pass
                    // up the error message instead.

                    if (records.Count == 1)
                        throw;

                    // The error text is written as an ordinary string to the output stream, next
                    // to the IDs of the records that were removed.
                    WriteObject($"Error removing record with ID {recordId}: {ex}.", false);
                }
            }
        }
        #endregion
    }
    #endregion
}
