/*
 * Base class for the record cmdlets, adding two shared steps: building a Salesforce service from
 * the Connection hashtable and turning piped objects into record IDs. Each cmdlet calls
 * CreateService at the start of its ProcessRecord run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Salesforce.Common;

namespace Evmeto.Salesforce.Command
{
    #region Class: SalesforceCmdlet
    public abstract class SalesforceCmdlet : CmdletBase
    {
        #region Method: CreateService()
        protected static ISalesforceService CreateService(Hashtable connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            SalesforceServiceConfig serviceConfig = CreateServiceConfig(connection);
            return new SalesforceService(serviceConfig);
        }
        #endregion

        #region Method: CreateServiceConfig()
        private static SalesforceServiceConfig CreateServiceConfig(IDictionary connection)
        {
            return ConfigFactory.CreateConfig(connection);
        }
        #endregion

        #region Method: GetRecordIds()
        /// <summary>
        /// Returns a lazy sequence: no object is read until the caller enumerates it, though the
        /// schema lookup happens immediately. Each object is matched by the ID field's label, which
        /// is the key RecordPublisher gives it. Items that lack that property, or hold a null or
        /// empty value, are skipped.
        /// </summary>
        protected static IEnumerable<string> GetRecordIds(
            string objType,
            IEnumerable<PSObject> psObjects,
            ISalesforceService service)
        {
            ObjectInfo obj = SalesforceProvider.CreateForRuntime(service).GetObjectInfo(objType);
            FieldInfo recordIdField = obj.GetIdField();

            return psObjects
                .Select(o =>
                {
                    PSPropertyInfo pp = o.Properties[recordIdField.Label];

                    if (pp == null)
                        return null;

                    object idValue = pp.Value;

                    if (idValue == null)
                        return null;

                    return idValue.ToString();
                })
                .Where(id => id.IsNotNullOrEmpty());
        }
        #endregion
    }
    #endregion
}
