using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Client to access any ServiceNow table or view.
    /// </summary>
    public interface ITableOrViewClient
    {
        /// <summary>
        /// Gets the fields suitable for publishing from this table.
        /// </summary>
        IEnumerable<FieldInfo> GetFieldsForPublishing();

        /// <summary>
        /// Gets the fields suitable for insert.
        /// </summary>
        IEnumerable<FieldInfo> GetFieldsForInsert();

        /// <summary>
        /// Gets the fields suitable for update.
        /// </summary>
        IEnumerable<FieldInfo> GetFieldsForUpdate();

        /// <summary>
        /// Deletes the record from the table.
        /// </summary>
        /// <param name="sysId">The system identifier.</param>
        void DeleteRecord(string sysId);

        /// <summary>
        /// Gets the record.
        /// </summary>
        /// <param name="sysId">The system identifier.</param>
        ServiceNowRecord GetRecord(string sysId);

        /// <summary>
        /// Gets all records matching the query, up to the maximum number of records.
        /// </summary>
        /// <param name="encodedQuery">The encoded query to execute.</param>
        IEnumerable<ServiceNowRecord> GetRecords(string encodedQuery);

        /// <summary>
        /// Gets all records matching the query, up to the maximum number of records.
        /// </summary>
        /// <param name="encodedQuery">The encoded query to execute.</param>
        /// <param name="firstRow">The index of the first row.</param>
        /// <param name="limit">The maximum number of rows to retrieve.</param>
        /// <param name="orderBy">The field to order the records by.</param>
        /// <param name="ascending">if true, sorts the returned records in ascending order; otherwise, descending.</param>
        IEnumerable<ServiceNowRecord> GetRecords(string encodedQuery, int firstRow, int limit, string orderBy, bool ascending);
        
        /// <summary>
        /// Inserts a record.
        /// </summary>
        /// <param name="record">The record to insert.</param>
        string InsertRecord(ServiceNowRecord record);
        
        /// <summary>
        /// Updates a record.
        /// </summary>
        /// <param name="record">The record to update.</param>
        void UpdateRecord(ServiceNowRecord record);
    }
}
