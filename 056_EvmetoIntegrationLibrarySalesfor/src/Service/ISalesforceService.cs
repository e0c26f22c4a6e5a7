/*
 * Declares the service contract for working with records and schema. It covers creating, updating,
 * deleting and querying records, object lists and descriptions, limits and record counts, plus the
 * lookup-filter call it inherits from the tooling contract. Implementations expose their settings
 * through Config.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    public interface IToolingService
    {
        Schema.Tooling.LookupFilters GetLookupFilters(FieldInfo refField, ObjectInfo refFieldObj);
    }

    public interface ISalesforceService : IToolingService
    {
        SalesforceServiceConfig Config { get; }

        /// <summary>
        /// The two create overloads take the record either as a field-to-value map or as JSON text
        /// that is already serialized.
        /// </summary>
        string CreateRecord(string objectType, IDictionary<string, object> data);
        string CreateRecord(string objectType, string jsonData);

        void DeleteRecord(string objectType, string id);

        ILimits GetLimits();

        uint GetRecordCount(string referenceTo);

        ObjectInfo GetObjectDetails(string objectType);

        ICollection<ObjectInfo> GetObjects();

        IEnumerable<IDictionary<string, object>> QueryRecords(string query);

        void UpdateRecord(string objectType, string id, IDictionary<string, object> data);
    }
}
