using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Data;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Storage
{
    /// <summary>
    /// Reference pick-lists: the target records a reference field may point to, as the field's
    /// lookup filter allows, kept in the local cache for each source field.
    /// </summary>
    public class DataProvider : IDataProvider
    {
        /// <summary>
        /// Targets with more records than this get no pick-list; their ids are entered as they are.
        /// </summary>
        public const uint MaxPicklistRecords = 1000;
        private const string RefFromFolderName = "RefFrom";

        private readonly ISalesforceService _service;
        private readonly ISchemaProvider _schemaProvider;
        private readonly IStorage _storage;
        private readonly ILogger _logger;

        public DataProvider(ISalesforceService service, ISchemaProvider schemaProvider, StorageConfig storageConfig, ILogger logger)
        {
            _service = service;
            _schemaProvider = schemaProvider;
            _storage = storageConfig == null ? null : new FileStorage(storageConfig);
            _logger = logger;
        }

        /// <summary>
        /// Null for a field that does not reference exactly one type, for a target with too many
        /// records, and when the target cannot be listed (the error is logged).
        /// </summary>
        public ReferencePicklist GetRefFieldPicklist(ObjectInfo sourceObj, FieldInfo sourceField, ReferencePicklist.LookupFields lookupFields = null)
        {
            var targetType = sourceField.GetTargetObj();
            if (targetType == null) return null;

            try
            {
                var targetObj = _schemaProvider.GetObjectDetails(targetType);
                lookupFields = lookupFields ?? new ReferencePicklist.LookupFields
                {
                    IdField = targetObj.GetIdField()?.Name,
                    DisplayField = targetObj.GetNameField()?.Name
                };

                var rs = _storage?.LoadRefPicklistRecordset(sourceField, sourceObj, targetType, RefFromFolderName);
                if (rs == null)
                {
                    if (_service.GetRecordCount(targetType) > MaxPicklistRecords) return null;

                    var builder = new LookupQueryBuilder(targetObj, _service.GetLookupFilters(sourceField, sourceObj), lookupFields);
                    var query = builder.Build() ?? builder.BuildWithoutFilters();
                    rs = new RecordSet { Records = _service.QueryRecords(query).Select(r => new Dictionary<string, object>(r)).ToList() };
                    _storage?.SaveRefPicklistRecordset(sourceField, sourceObj, targetType, RefFromFolderName, rs);
                }

                return new ReferencePicklist(rs.Records, lookupFields);
            }
            catch (SalesforceServiceException e)
            {
                _logger.LogWarning("No pick-list for " + sourceObj.Name + "." + sourceField.Name + ": " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// The target records of one reference pick-list, as the lookup query returned them.
        /// </summary>
        public class RecordSet
        {
            public List<Dictionary<string, object>> Records { get; set; }
        }
    }
}
