/*
 * Lists the fields that can be sent to an import set and pushes records to it. GetFieldsForInsert
 * starts from the configured field map and keeps only the fields the web service reports as
 * insertable. It then walks the transform maps in ascending Order and copies choices, boolean
 * types and mandatory flags from each mapped target table field onto the matching source field.
 * TransformMaps and TargetTables must be filled by the caller before that call, since nothing here
 * loads them.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class ImportSetClient : IImportSetClient
    {
        private readonly FieldMap _fieldMap;
        private readonly IDirectWebServiceClient _sourceTable;
        private readonly List<TransformMap> _transformMaps = new List<TransformMap>();
        private readonly List<TableSchema> _targetTables = new List<TableSchema>();

        public ImportSetClient(FieldMap fieldMap, IDirectWebServiceClient webServiceClient)
        {
            _fieldMap = fieldMap;
            _sourceTable = webServiceClient;
        }

        public List<TransformMap> TransformMaps
        {
            get { return _transformMaps; }
        }

        public List<TableSchema> TargetTables
        {
            get { return _targetTables; }
        }

        public IEnumerable<FieldInfo> GetFieldsForInsert()
        {
            // Keyed by Element, so ToDictionary throws if two kept fields share an element name.
            var sourceTableFields = GetSourceTableFields().ToList().ToDictionary(x => x.Element, x => x);

            // Maps later in Order overwrite FieldType and Mandatory set by earlier ones, so the
            // last matching map wins.
            foreach (var transformMap in TransformMaps.OrderBy(x => x.Order))
            {
                // A map whose target table is not in TargetTables is skipped entirely.
                var targetTable = _targetTables.FirstOrDefault(x => x.TableName == transformMap.TargetTable);
                if (targetTable != null)
                {
                    foreach (var transformEntry in transformMap.TransformEntries)
                    {
                        FieldInfo existingFieldMap;
                        if (sourceTableFields.TryGetValue(transformEntry.SourceField, out existingFieldMap))
                        {
                            var targetTableField = targetTable.Fields.FirstOrDefault(x => x.Element == transformEntry.TargetField);
                            if (targetTableField != null)
                            {
                                // Choices are added rather than replaced, so a source field mapped
                                // by several maps collects choices from every target field.
                                existingFieldMap.Choices.AddRange(targetTableField.Choices);

                                // Allow importset to override the source field if it's explicitly set to a boolean value
                                if (targetTableField.FieldType.DataType == typeof(bool))
                                {
                                    existingFieldMap.FieldType = targetTableField.FieldType;
                                }

                                // For example, with Order 1 mandatory and enforcing, then Order 2
                                // not enforcing, the field ends as not mandatory.
                                existingFieldMap.Mandatory = targetTableField.Mandatory && transformMap.EnforceMandatoryFields;
                            }
                        }
                    }
                }
            }

            return sourceTableFields.Values;
        }

        public IEnumerable<ImportResponse> ImportSet(ServiceNowRecord record)
        {
            return _sourceTable.ImportSet(record);
        }

        private IEnumerable<FieldInfo> GetSourceTableFields()
        {
            var fields = _sourceTable.GetFieldsForInsert();
            // Fields the service lists but the field map lacks are dropped.
            return _fieldMap.Fields.Where(fieldInfo => fields.Contains(fieldInfo.Element));
        }
    }
}
