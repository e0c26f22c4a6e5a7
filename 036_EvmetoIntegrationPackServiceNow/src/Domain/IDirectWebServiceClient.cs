/*
 * Operations on one ServiceNow table or view: field lists for publishing, insert and update;
 * getting and deleting a single record; key and record queries by encoded query, with an overload
 * for offset, limit and sort order; and insert, update and import of a ServiceNowRecord.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface IDirectWebServiceClient 
    {
        IEnumerable<string> GetFieldsForPublishing();
        IEnumerable<string> GetFieldsForInsert();
        IEnumerable<string> GetFieldsForUpdate();
        void DeleteRecord(string sysId);
        DataTransferObject GetRecord(string sysId);
        IEnumerable<string> GetKeys(string encodedQuery);
        IEnumerable<DataTransferObject> GetRecords(string encodedQuery);
        IEnumerable<DataTransferObject> GetRecords(string encodedQuery, int offset, int limit, string orderBy, bool ascending);
        IEnumerable<DataTransferObject> GetAllRecords();
        string InsertRecord(ServiceNowRecord record);
        void UpdateRecord(ServiceNowRecord record);
        IEnumerable<ImportResponse> ImportSet(ServiceNowRecord record);
    }
}
