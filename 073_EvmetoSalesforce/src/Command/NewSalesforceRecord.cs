/*
 * Implements New-SalesforceRecord: it creates one record of the given object type from a hashtable
 * of field values and writes the returned record ID to the pipeline.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.Salesforce.Extensions;

namespace Evmeto.Salesforce.Command
{
    #region Class: NewSalesforceRecord
    [Cmdlet(VerbsCommon.New, "SalesforceRecord"), OutputType(typeof(string))]
    public class NewSalesforceRecord : SalesforceCmdlet
    {
        #region Parameters: ObjectType
        [Parameter(Mandatory = true), ValidateNotNull]
        public string ObjectType { get; set; }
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
            // The hashtable is converted to a dictionary before the call. ObjectType goes straight
            // to CreateRecord with no schema lookup.
            var values = Values.ToRuntimeDictionary();
            string recordId = service.CreateRecord(ObjectType, values);
            WriteObject(recordId);
        }
        #endregion
    }
    #endregion
}
