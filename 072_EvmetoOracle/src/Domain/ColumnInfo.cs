/*
 * Holds one table column's metadata as read from a schema query; DatabaseGateway.GetSchemaTable
 * fills it and stores it in SchemaTable.Columns under the column name.
 */
using System;
using System.Data;
using Evmeto.Oracle.Mixins;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    /// Provides information about a table's column.
    /// </summary>
    public class ColumnInfo
    {
        public ColumnInfo(string columnName)
        {
            ColumnName = columnName;
        }

        /// <summary>
        /// Starts with an empty name rather than null when built through an object initializer.
        /// </summary>
        public ColumnInfo()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        public string ColumnName { get; set; }

        public int Ordinal { get; set; }

        public OracleDbType ProviderType { get; set; }

        /// <summary>
        /// Recomputed from ProviderType on every read through the ToDbType mapping, so it has no
        /// setter and cannot drift from ProviderType.
        /// </summary>
        public DbType DbType
        {
            get
            {
                return ProviderType.ToDbType();
            }
        }
        
        public Type DataType { get; set; }
        
        public bool IsSearchable { get; set; }

        public bool IsExpression { get; set; }

        public bool IsIdentity { get; set; }

        public bool IsNullAllowed { get; set; }

        public bool IsHidden { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
