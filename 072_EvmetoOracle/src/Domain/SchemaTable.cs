using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    /// Provides information about a database table.
    /// </summary>
    public class SchemaTable
    {
        /// <summary>
        /// Columns are keyed by the name the provider reported, so lookups must match that name
        /// exactly.
        /// </summary>
        private readonly Dictionary<string, ColumnInfo> _columns = new Dictionary<string, ColumnInfo>();

        public SchemaTable(string tableName)
        {
            TableName = tableName;
        }
        
        /// <summary>
        /// Gets or sets the name of the table.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Gets the list of columns.
        /// </summary>
        public IDictionary<string, ColumnInfo> Columns
        {
            get
            {
                return _columns;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the table has an identity column.
        /// </summary>
        public bool HasIdentityColumn
        {
            get
            {
                return _columns.Values.Any(x => x.IsIdentity);
            }
        }

        /// <summary>
        /// Columns that may be written by insert or update; read-only, expression and identity
        /// columns are excluded.
        /// </summary>
        public IEnumerable<ColumnInfo> ListMutableColumns()
        {
            return Columns.Values.Where(x => !x.IsReadOnly && !x.IsExpression && !x.IsIdentity);
        }
    }
}
