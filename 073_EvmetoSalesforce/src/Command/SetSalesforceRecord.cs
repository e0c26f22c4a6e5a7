/*
 * Implements Set-SalesforceRecord, which applies the same field values to one or more records of
 * one object type. Target IDs come either directly or from piped objects through GetRecordIds. One
 * loop then updates each ID in turn and writes it to the pipeline once its update succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.Salesforce.Extensions;
using Evmeto.Salesforce.Common;

namespace Evmeto.Salesforce.Command
{
    #region Class: SetSalesforceRecord
    [Cmdlet(VerbsCommon.Set, "SalesforceRecord", SupportsShouldProcess=false), OutputType(typeof(string))]
    public class SetSalesforceRecord : SalesforceCmdlet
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
        [Parameter(ParameterSetName = Names.ParameterSet.InputObject, Mandatory = true, ValueFromPipeline = true), ValidateNotNull, AllowEmptyCollection]
        public PSObject[] InputObject { get; set; }
        #endregion

        #region Parameters: Values
        [Parameter(Mandatory = true), ValidateNotNull]
        public Hashtable Values { get; set; }
        #endregion

        #region Method: ProcessRecord()
        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = CreateService(Connection);
            // Converted once here, so both parameter-set paths and every record in the loop share
            // the same dictionary.
            IDictionary<string, object> values = Values.ToRuntimeDictionary();

            if (ParameterSetName == Names.ParameterSet.InputObject)
                UpdateRecords(InputObject, values, service);
            else
                UpdateRecords(RecordId, values, service);
        }
        #endregion

        #region Method: UpdateRecords()
        private void UpdateRecords(IEnumerable<PSObject> psObjects, IDictionary<string, object> values, ISalesforceService service)
        {
            IEnumerable<string> ids = GetRecordIds(ObjectType, psObjects, service);
            UpdateRecords(ids, values, service);
        }
        #endregion

        #region Method: UpdateRecords()
        private void UpdateRecords(IEnumerable<string> recordIds, IDictionary<string, object> values, ISalesforceService service)
        {
            if (recordIds == null)
                throw new ArgumentNullException(nameof(recordIds));

            // ToList enumerates the lazy ID sequence once. Its Count, not the number of successes,
            // decides whether an error is rethrown: with two IDs, a failure on one produces a text
            // line instead of an exception.
            var records = recordIds.ToList();
            foreach (string recordId in records)
            {
                try
                {
                    service.UpdateRecord(ObjectType, recordId, values);
                    WriteObject(recordId, false);
                }
                catch (Exception ex)
                {
                    // If the exception is thrown for a single record, pass it up. If the exception is thrown for
                    // multiple records, assume that one or more of them is broken but the others are fine, so pass
                    // up the error message instead.

                    if (records.Count == 1)
                        throw;

                    // The failure message goes to the output stream as a plain string next to the
                    // IDs that were updated, so callers must tell them apart by content.
                    WriteObject($"Error updating record with ID {recordId}: {ex}.", false);
                }
            }
        }
        #endregion
    }
    #endregion
}
