/*
 * Holds the metadata for one table column: its name, its owning table, its CLR and SQL types, its
 * size and numeric precision, and flags for identity, nullability, read-only, search and
 * encryption. Other code fills these values in and reads them.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using System.Data;


[Serializable]
public class ColumnInfo
{
    public ColumnInfo(string columnName) => ColumnName = columnName;

    public ColumnInfo() : this(string.Empty)
    {
    }

    public string ColumnName { get; set; }

    public Type DataType { get; set; }

    public bool HasColumnDefault { get; set; }

    /// <summary>
    /// True exactly when an encryption type is set, so there is no separate flag to keep in step.
    /// </summary>
    public bool IsEncrypted => EncryptionType.HasValue;

    public EncryptionType? EncryptionType { get; set; }

    public bool IsIdentity { get; set; }

    public bool IsNullAllowed { get; set; }

    public bool IsReadonly { get; set; }

    public bool IsSearchable { get; set; }

    /// <summary>
    /// For ColumnName "Id" and TableName "Orders" this gives "Id (Orders)", while QualifiedName
    /// gives "Orders.Id".
    /// </summary>
    public string JoinName => ColumnName + " (" + TableName + ")";

    public byte? NumericPrecision { get; set; }

    public byte? NumericScale { get; set; }

    public SqlDbType ProviderType { get; set; }

    public string QualifiedName => TableName + "." + ColumnName;

    public int? Size { get; set; }

    public string TableName { get; set; }
}
