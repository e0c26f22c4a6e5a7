/*
 * Record-level operations on the table this client was created for: fetch by sys id, by encoded
 * query or all records, with optional paging and ordering, plus count, insert, update and delete.
 */
using System.Collections.Generic;
using RestSharp;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public interface IServiceNowTableClient
    {
        void DeleteRecord(string sysId);

        IDataTransferObject GetRecord(string sysId, bool displayValue = true);

        IEnumerable<IDataTransferObject> GetRecords(string encodedQuery, bool displayValue = true);

        /// <summary>
        /// Paged form: firstRow and limit choose the window and orderBy and ascending set the sort;
        /// displayValue has no default here, unlike the other overloads.
        /// </summary>
        IEnumerable<IDataTransferObject> GetRecords(string encodedQuery, int firstRow, int limit, string orderBy, bool ascending, bool displayValue);

        IEnumerable<IDataTransferObject> GetAllRecords(bool displayValue = true);

        string InsertRecord(IDictionary<string, object> values);

        void UpdateRecord(IDictionary<string, object> values);

        int GetRecordCount(string encodedQuery);
    }
}
