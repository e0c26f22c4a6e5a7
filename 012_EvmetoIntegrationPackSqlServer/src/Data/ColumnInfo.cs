/*
 * Describes one table column as read from a schema table: type, size, nullability, identity,
 * encryption and searchability, plus name forms combining column and table.
 */
using System;
using System.Data;
using Evmeto.IntegrationPack.SqlServer.Extensions;

namespace Evmeto.IntegrationPack.SqlServer.Data
{
    public class ColumnInfo
    {
        /// <summary>
        /// This constructor sets AllowNull to true; the name-only constructors leave AllowNull,
        /// Identity and ReadOnly at false.
        /// </summary>
        public ColumnInfo(string columnName, Type dataType)
        {
            ColumnName = columnName;
            DataType = dataType;
            AllowNull = true;
            Identity = false;
            ReadOnly = false;
        }

        public ColumnInfo(string columnName)
        {
            ColumnName = columnName;
        }

        public ColumnInfo()
            : this(string.Empty)
        {
        }

        public bool AllowNull { get; set; }
        public string ColumnName { get; set; }
        public int? ColumnSize { get; set; }
        public Type DataType { get; set; }

        public bool IsEncrypted
        {
            // Any EncryptionType value counts as encrypted; only null does not.
            get { return EncryptionType.HasValue; }
        }
        public EncryptionType? EncryptionType { get; set; }

        public bool HasColumnDefault { get; set; }
        public bool Identity { get; set; }
        public bool IsSearchable { get; set; }
        /// <summary>
        /// With TableName "dbo.Orders" and ColumnName "Id", JoinName gives "Id (dbo.Orders)" and
        /// QualifiedName gives "dbo.Orders.Id".
        /// </summary>
        public string JoinName
        {
            get { return "{0} ({1})".FormatWith(ColumnName, TableName); }
        }

        public byte? NumericPrecision { get; set; }
        public byte? NumericScale { get; set; }
        public SqlDbType ProviderType { get; set; }

        public string QualifiedName
        {
            get { return "{0}.{1}".FormatWith(TableName, ColumnName); }
        }
        public bool ReadOnly { get; set; }
        public string TableName { get; set; }

        public override string ToString()
        {
            return ColumnName;
        }
    }
}
