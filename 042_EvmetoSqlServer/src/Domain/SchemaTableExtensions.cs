/*
 * Filters a table's columns. Modifiable columns are neither read-only nor identity columns;
 * searchable columns have IsSearchable set.
 */
namespace Evmeto.SqlServer.Domain;

using System.Collections.Generic;
using System.Linq;

public static class SchemaTableExtensions
{
    public static IEnumerable<ColumnInfo> GetModifiableColumns(this SchemaTable schemaTable) => schemaTable.Columns.Values.Where(x => !x.IsReadonly && !x.IsIdentity);

    public static IEnumerable<ColumnInfo> GetSearchableColumns(this SchemaTable schemaTable) => schemaTable.Columns.Values.Where(x => x.IsSearchable);
}
