/*
 * Holds the columns of one table, keyed by column name and loaded from the rows of a SqlClient
 * schema table. Load keeps only columns whose SQL type passes IsInputSupported and marks each one
 * searchable or not. Lookups then go by name, and identity and searchable columns are found by
 * filtering the stored columns.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.SqlServer.Exceptions;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Evmeto.IntegrationPack.SqlServer.Domain;

namespace Evmeto.IntegrationPack.SqlServer.Data
{
    public class SchemaTable
    {
        /// <summary>
        /// Names of the schema-table fields that Load reads from each row.
        /// </summary>
        const string AllowNull = "AllowDBNull";
        const string ColumnName = "ColumnName";
        const string DataType = "DataType";
        const string IsIdentity = "IsIdentity";
        const string IsReadOnly = "IsReadOnly";
        const string ProviderType = "ProviderType";
        const string ColumnSize = "ColumnSize";

        /// <summary>
        /// A shared empty instance made with the private constructor, so its name properties are
        /// null.
        /// </summary>
        public static readonly SchemaTable Empty = new SchemaTable();

        private readonly Dictionary<string, ColumnInfo> _columnMap = new Dictionary<string, ColumnInfo>();

        public SchemaTable(string qualifiedTableName)
        {
            QualifiedTableName = qualifiedTableName;
            // The schema and table parts come from the Strings helpers, while QualifiedTableName
            // keeps the text as given.
            SchemaName = Strings.GetSchemaName(qualifiedTableName);
            TableName = Strings.GetObjectName(qualifiedTableName);
        }

        private SchemaTable()
        {
        }

        public IEnumerable<ColumnInfo> Columns
        {
            get { return _columnMap.Values; }
        }

        public bool HasIdentityColumn
        {
            get { return Columns.Any(x => x.Identity); }
        }

        public ColumnInfo IdentityColumn
        {
            // The first identity column found, or null when there is none.
            get { return Columns.FirstOrDefault(x => x.Identity); }
        }

        public IEnumerable<ColumnInfo> SearchableColumns
        {
            get { return Columns.Where(x => x.IsSearchable); }
        }

        public string QualifiedTableName { get; set; }

        public string SchemaName { get; }

        public string TableName { get; }

        public void Add(ColumnInfo column)
        {
            // Keys use the default case-sensitive comparer, and adding a second column with the
            // same name throws ArgumentException.
            _columnMap.Add(column.ColumnName, column);
        }

        public bool TryGetColumn(string columnName, out ColumnInfo result)
        {
            return _columnMap.TryGetValue(columnName, out result);
        }

        public ColumnInfo GetColumn(string name)
        {
            ColumnInfo result;
            if (TryGetColumn(name, out result))
                return result;
            // Unlike TryGetColumn, a missing name here is an error that names both the table and
            // the column.
            throw new ColumnNotFoundException("The '" + QualifiedTableName + "' table does not contain a '" + name + "' column.");
        }

        public void Load(System.Data.DataTable dataTable)
        {
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                // The schema row holds the SqlDbType as a number; rows whose type fails
                // IsInputSupported are skipped and never reach the map.
                var providerType = (System.Data.SqlDbType) row[ProviderType];
                if (providerType.IsInputSupported())
                {
                    Add(new ColumnInfo
                    {
                        TableName = QualifiedTableName,
                        ColumnName = row.GetValue<string>(ColumnName),
                        DataType = row.GetValue<System.Type>(DataType),
                        AllowNull = row.GetValue<bool>(AllowNull),
                        Identity = row.GetValue<bool>(IsIdentity),
                        ReadOnly = row.GetValue<bool>(IsReadOnly),
                        ColumnSize = row.GetValue<int?>(ColumnSize),
                        ProviderType = providerType,
                        IsSearchable = providerType.IsSearchingSupported(),
                        NumericPrecision = row.GetValueOrDefault<byte?>("NumericPrecision"),
                        NumericScale = row.GetValueOrDefault<byte?>("NumericScale")
                    });
                }
            }
        }
    }
}
