/*
 * Gathers, for one import set table, the transform maps that read from it and the schema of each
 * map's target table, then uses them to enrich the import set's own column list. The constructor
 * loads every map, its entries and its target table up front through the client factory and
 * ServiceNowExplorer. It stores maps and schemas in two lists filled in step. FieldsForInsert
 * re-reads the import set columns and walks the maps by Order, copying choices, boolean type and
 * mandatory flags from mapped target fields onto the matching import set columns.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class ImportSetExplorer : IImportSetExplorer
    {
        private readonly string _sysImportSetTable;
        private readonly ServiceNowExplorer _explorer;
        private readonly IServiceNowClientFactory _clientFactory;
        /// <summary>
        /// Filled only in the constructor; together with _targetTables it holds one entry per
        /// transform map, added in the same order.
        /// </summary>
        private readonly IList<TransformMap> _transformMaps = new List<TransformMap>();
        private readonly IList<TableSchema> _targetTables = new List<TableSchema>();

        public ImportSetExplorer(string sysImportSetTable, ServiceNowExplorer explorer, IServiceNowClientFactory clientFactory)
        {
            _sysImportSetTable = sysImportSetTable;
            _explorer = explorer;
            _clientFactory = clientFactory;

            // Enumerating here drives the lazy iterator below, so all remote calls happen during
            // construction.
            foreach (var transformMap in GetTransformMapsForTable(_sysImportSetTable))
            {
                var targetTable = _explorer.GetTableInfo(transformMap.TargetTable);

                _transformMaps.Add(transformMap);
                _targetTables.Add(targetTable);
            }
        }

        private IEnumerable<TransformMap> GetTransformMapsForTable(string sourceTable)
        {
            var transformMapClient = _clientFactory.GetTransformMapClient();

            var transformMaps = transformMapClient.GetTransformMapsForSourceTable(sourceTable);

            var transformEntryClient = _clientFactory.GetTransformEntryClient();

            // Entries are fetched per map as the caller enumerates and are appended to that map's
            // own TransformEntries list.
            foreach (var map in transformMaps)
            {
                var entries = transformEntryClient.GetMapEntries(map.SysId);
                map.TransformEntries.AddRange(entries);

                yield return map;
            }
        }

        /// <inheritdoc />
        public IEnumerable<FieldInfo> FieldsForInsert
        {
            get
            {
                // ToDictionary throws if two import set columns share an element name.
                var explorerFieldsByName = ImportSetFields.ToDictionary(x => x.Element, x => x);

                // Build a list of the import set table columns that the user is inserting data into.

                foreach (var transformMap in _transformMaps.OrderBy(x => x.Order))
                {
                    // Maps are visited in ascending Order, so when several maps touch the same
                    // column a later map's mandatory flag overwrites an earlier one, while choices
                    // keep accumulating.
                    var targetTableInfo = _targetTables.FirstOrDefault(x => x.TableName == transformMap.TargetTable);

                    if (targetTableInfo == null)
                    {
                        // Maps whose target schema cannot be matched by table name are skipped.
                        continue;
                    }

                    foreach (var transformEntry in transformMap.TransformEntries)
                    {
                        // Add any fields from the explorer that exist on the target table
                        if (explorerFieldsByName.TryGetValue(transformEntry.SourceField, out var explorerField))
                        {
                            var targetField = targetTableInfo.Fields.FirstOrDefault(x => x.Element == transformEntry.TargetField);

                            if (targetField != null)
                            {
                                explorerField.Choices.AddRange(targetField.Choices);

                                // Only a boolean target type is copied across; other import set
                                // columns keep their own type.
                                if (targetField.FieldType.DataType == typeof(bool))
                                {
                                    explorerField.FieldType = targetField.FieldType;
                                }

                                // A column ends up mandatory only when the target field is
                                // mandatory and the map enforces mandatory fields.
                                explorerField.Mandatory = targetField.Mandatory && transformMap.EnforceMandatoryFields;
                            }
                        }
                    }
                }

                // Columns not referenced by any map are returned with the values the explorer gave
                // them.
                return explorerFieldsByName.Values;
            }
        }

        private IEnumerable<FieldInfo> ImportSetFields
        {
            get { return _explorer.ListFields(_sysImportSetTable); }
        }
    }
}
