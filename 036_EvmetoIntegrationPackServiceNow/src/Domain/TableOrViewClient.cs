using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Provides methods to query the table or view
    /// </summary>
    public class TableOrViewClient : ITableOrViewClient
    {
        private readonly FieldMap _fieldMap;
        private readonly IDirectWebServiceClient _webServiceClient;
        
        /// <summary>
        /// Creates an instance of the <see cref="TableOrViewClient"/> class.
        /// </summary>
        /// <param name="fieldMap">Information about the table's fields.</param>
        /// <param name="webServiceClient">Wrapper about the REST API.</param>
        public TableOrViewClient(FieldMap fieldMap, IDirectWebServiceClient webServiceClient)
        {
            _fieldMap = fieldMap;
            _webServiceClient = webServiceClient;
        }

        /// <summary>
        /// Creates a new record in the system
        /// </summary>
        /// <param name="record">The <see cref="ServiceNowRecord"/> to insert.</param>
        /// <returns>The result returned by the service for the insert.</returns>
        public string InsertRecord(ServiceNowRecord record)
        {
            // The insert is passed straight to the service without checking it against the field
            // map.
            return _webServiceClient.InsertRecord(record);
        }

        /// <summary>
        /// Updates an existing record.
        /// </summary>
        /// <param name="record">The <see cref="ServiceNowRecord"/> to update.</param>
        public void UpdateRecord(ServiceNowRecord record)
        {
            _webServiceClient.UpdateRecord(record);
        }
        
        /// <summary>
        /// Requests the deletion of a record by ID
        /// </summary>
        /// <param name="sysId">The sys_Id of the record to delete</param>
        public virtual void DeleteRecord(string sysId)
        {
            _webServiceClient.DeleteRecord(sysId);
        }

        /// <summary>
        /// Gets the fields where publishing is enabled.
        /// </summary>
        public IEnumerable<FieldInfo> GetFieldsForPublishing()
        {
            var fieldNames = _webServiceClient.GetFieldsForPublishing().ToList();
            // The names are materialised first so the service is called once, not once for each
            // field test below.
            return GetAssociatedFields(fieldNames);
        }

        /// <summary>
        /// Gets the fields where insert is enabled.
        /// </summary>
        public IEnumerable<FieldInfo> GetFieldsForInsert()
        {
            var fieldNames = _webServiceClient.GetFieldsForInsert().ToList();
            return GetAssociatedFields(fieldNames);
        }

        /// <summary>
        /// Gets the fields where update is enabled.
        /// </summary>
        public IEnumerable<FieldInfo> GetFieldsForUpdate()
        {
            var fieldNames = _webServiceClient.GetFieldsForUpdate().ToList();
            return GetAssociatedFields(fieldNames);
        }

        /// <summary>
        /// Gets the specified record from the source
        /// </summary>
        /// <param name="sysId">The record's unique identifier.</param>
        public ServiceNowRecord GetRecord(string sysId)
        {
            var result = _webServiceClient.GetRecord(sysId);
            return ToServiceNowRecord(result);
        }

        /// <summary>
        /// Gets the records matching the specified query
        /// </summary>
        /// <param name="encodedQuery">The query string</param>
        public IEnumerable<ServiceNowRecord> GetRecords(string encodedQuery)
        {
            return _webServiceClient.GetRecords(encodedQuery).Select(ToServiceNowRecord);
        }

        /// <summary>
        /// Gets the records matching the specified query
        /// </summary>
        /// <param name="encodedQuery">The query string</param>
        /// <param name="firstRow">The first row.</param>
        /// <param name="limit">The maximum number of rows.</param>
        /// <param name="orderBy">The element on which ordering will occur.</param>
        /// <param name="ascending">if set to <c>true</c> sorting is ascending, otherwise descending.</param>
        public IEnumerable<ServiceNowRecord> GetRecords(string encodedQuery, int firstRow, int limit, string orderBy, bool ascending)
        {
            // The order-by argument is a field label and is translated to its element name; an
            // unknown label throws rather than sorting on nothing.
            var element = string.IsNullOrEmpty(orderBy) ? string.Empty : GetFieldByLabel(orderBy).Element;
            // The conversion is deferred, so each record is mapped only as the caller enumerates
            // the results.
            return _webServiceClient.GetRecords(encodedQuery, firstRow, limit, element, ascending).Select(ToServiceNowRecord);
        }

        /// <summary>
        /// Converts the response to a record.
        /// </summary>
        /// <param name="response">The response.</param>
        private ServiceNowRecord ToServiceNowRecord(DataTransferObject response)
        {
            var result = new ServiceNowRecord();
            foreach (var element in response.Elements)
            {
                // Elements returned by the service with no entry in the field map are dropped from
                // the record.
                var field = _fieldMap.FindFieldByElement(element);
                if (field != null)
                {
                    result.SetFieldValue(field, response.GetValue(element));
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the associated fields.
        /// </summary>
        /// <param name="fieldNames">The field names.</param>
        private IEnumerable<FieldInfo> GetAssociatedFields(IEnumerable<string> fieldNames)
        {
            // Fields come back in field map order, not in the order of the service's name list.
            return _fieldMap.Fields.Where(field => fieldNames.Contains(field.Element));
        }

        /// <summary>
        /// Gets the field by label.
        /// </summary>
        /// <param name="label">The label.</param>
        private FieldInfo GetFieldByLabel(string label)
        {
            var field = _fieldMap.FindField(label);
            if (field == null)
            {
                // The message names the field map's source and the label exactly as the caller
                // gave it.
                throw new InvalidActivityException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "The {0} table does not have a {1} field.", _fieldMap.SourceName, label));
            }
            return field;
        }
    }
}
