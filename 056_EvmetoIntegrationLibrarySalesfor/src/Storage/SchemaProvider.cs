using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Storage
{
    /// <summary>
    /// Object list and describes from the service; with a StorageConfig they are kept on disk, so a
    /// later design or run reads them from there instead of asking the server again.
    /// </summary>
    public class SchemaProvider : ISchemaProvider
    {
        private readonly ISalesforceService _service;
        private readonly IStorage _storage;
        private readonly ILogger _logger;

        public SchemaProvider(ISalesforceService service) : this(service, null, new NullLogger())
        {
        }

        public SchemaProvider(ISalesforceService service, StorageConfig storageConfig, ILogger logger)
        {
            _service = service;
            _storage = storageConfig == null ? null : new FileStorage(storageConfig);
            _logger = logger;
        }

        public ICollection<ObjectInfo> GetObjects()
        {
            var objects = _storage?.LoadObjectList();
            if (objects != null) return objects;

            _logger.LogInfo("Getting the object list from the server.");
            objects = _service.GetObjects();
            _storage?.SaveObjectList(objects);
            return objects;
        }

        public ObjectInfo GetObjectDetails(string objectType)
        {
            var obj = _storage?.LoadObject(objectType);
            if (obj != null) return obj;

            _logger.LogInfo("Getting the description of " + objectType + " from the server.");
            obj = _service.GetObjectDetails(objectType);
            _storage?.SaveObject(obj, objectType);
            return obj;
        }
    }
}
