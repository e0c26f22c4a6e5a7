/*
 * Holds one table's columns keyed by name. The schema and table parts are split from the qualified
 * name at construction.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using System.Collections.Generic;
using System.Linq;


[Serializable]
public class SchemaTable
{
    /// <summary>
    /// Uses the default string comparer, so column lookups are case-sensitive.
    /// </summary>
    private readonly Dictionary<string, ColumnInfo> _columns = new();

    public SchemaTable(string qualifiedTableName)
    {
        QualifiedTableName = qualifiedTableName;
        SchemaName = Strings.GetSchemaName(qualifiedTableName);
        TableName = Strings.GetObjectName(qualifiedTableName);
    }

    public IDictionary<string, ColumnInfo> Columns => _columns;

    public bool HasIdentityColumn => Columns.Values.Any(x => x.IsIdentity);

    /// <summary>
    /// Throws when no column is an identity column, so check HasIdentityColumn first.
    /// </summary>
    public ColumnInfo IdentityColumn => Columns.Values.First(x => x.IsIdentity);

    public string QualifiedTableName { get; set; }

    public string SchemaName { get; }

    public string TableName { get; }

    public bool TryGetColumn(string columnName, out ColumnInfo columnInfo) => _columns.TryGetValue(columnName, out columnInfo);

    /// <summary>
    /// Unlike TryGetColumn and HasColumn, a missing name throws ColumnNotFoundException, whose
    /// message names both the table and the column.
    /// </summary>
    public ColumnInfo GetColumn(string name)
    {
        try
        {
            return _columns[name];
        }
        catch (KeyNotFoundException ex)
        {
            throw new ColumnNotFoundException("The '" + QualifiedTableName + "' table does not contain a '" + name + "' column.", ex);
        }
    }

    public bool HasColumn(string name) => _columns.ContainsKey(name);
}
