/*
 * Inserts one record into a ServiceNow import set table. The table name becomes the resource path
 * under "import", the record dictionary is serialized to JSON with RestSharp's serializer, and the
 * injected IRestClient's InsertImportSet call produces the returned response.
 */
using System.Collections.Generic;
using RestSharp.Serialization.Json;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public class ImportSetService : IImportSetService
    {
        private readonly IRestClient _restClient;
        private const string Import = "import";

        public ImportSetService(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public InsertImportSetResponse InsertImportSet(string sysTableName, IDictionary<string, object> record)
        {
            var resource = ImportTableResource(sysTableName);
            var json = ToJson(record);
            return _restClient.InsertImportSet(resource, json);
        }

        private static string ImportTableResource(string sysTableName)
        {
            // Example: "u_staging" becomes "import/u_staging".
            return $"{Import}/{sysTableName}";
        }

        private static string ToJson(IDictionary<string, object> record)
        {
            return new JsonSerializer().Serialize(record);
        }
    }
}
