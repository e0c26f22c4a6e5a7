/*
 * Turns a table's schema into designer filters and outputs, and maps each column's SQL type to the
 * operators a filter on it may use. AddFiltersForTable takes only searchable columns and gets each
 * column's operators from GetRelations. AddOutputsForTable takes every column of the table. Both
 * return the same context they were given, so they can be chained with other design calls.
 */
using System;
using System.Data;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public static class DiscoveryExtensions
    {
        public static IDesignContext AddFiltersForTable(this IDesignContext context, SchemaTable schemaTable, bool alwaysEncrypted)
        {
            // A column qualifies if it is unencrypted, or if it uses deterministic encryption
            // while always-encrypted is on; randomized encrypted columns are never filters.
            foreach (var column in schemaTable.GetSearchableColumns().Where(c => !c.EncryptionType.HasValue || (alwaysEncrypted && c.EncryptionType == EncryptionType.Deterministic)))
            {
                context.AddFilter(column.ColumnName)
                    .WithDataType(column.DataType)
                    .WithOperators(GetRelations(column));
            }

            return context;
        }

        public static IDesignContext AddOutputsForTable(this IDesignContext context, SchemaTable schemaTable, bool alwaysEncrypted)
        {
            // Unlike filters, outputs draw on all columns, and with alwaysEncrypted every
            // encrypted column is included whatever its encryption type.
            foreach (var column in schemaTable.Columns.Values.Where(c => !c.IsEncrypted || alwaysEncrypted))
            {
                context.AddOutput(column.ColumnName)
                    .WithDataType(column.DataType);
            }

            return context;
        }

        public static FilterOperator GetRelations(ColumnInfo columnInfo)
        {
            // Encryption is checked before the SQL type, so an encrypted Int column gets only
            // EqualTo, not Numeric.
            if (columnInfo.EncryptionType != null)
            {
                return FilterOperator.EqualTo;
            }

            switch (columnInfo.ProviderType)
            {
                // Date and time types share the numeric operator set with the number types.
                case SqlDbType.BigInt:
                case SqlDbType.DateTime:
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                case SqlDbType.Int:
                case SqlDbType.Money:
                case SqlDbType.Real:
                case SqlDbType.SmallDateTime:
                case SqlDbType.SmallInt:
                case SqlDbType.SmallMoney:
                case SqlDbType.Timestamp:
                case SqlDbType.TinyInt:
                case SqlDbType.Date:
                case SqlDbType.Time:
                case SqlDbType.DateTime2:
                case SqlDbType.DateTimeOffset:
                    return FilterOperator.Numeric;
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NVarChar:
                case SqlDbType.VarChar:
                    return FilterOperator.String;
                // Large text and Xml columns get the same string operators as the character types.
                case SqlDbType.NText:
                case SqlDbType.Text:
                case SqlDbType.Xml:
                    return FilterOperator.String;
                // Every type not listed above, such as Bit or UniqueIdentifier, falls back to
                // Default.
                default:
                    return FilterOperator.Default;
            }
        }
    }
}
