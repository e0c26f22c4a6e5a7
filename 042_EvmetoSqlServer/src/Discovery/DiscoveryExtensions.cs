/*
 * Turns a table schema into design-time filters and outputs, and maps each column's SQL type to
 * the comparison operators a filter may offer. Both extension methods return the context so calls
 * can be chained.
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
            // && binds tighter than ||, so a column qualifies when it has no encryption type, or
            // when encryption is enabled and it is deterministic; a randomized encrypted column
            // never becomes a filter, even with the flag set.
            foreach (var column in schemaTable.SearchableColumns.Where(c => !c.EncryptionType.HasValue || alwaysEncrypted && (c.EncryptionType == EncryptionType.Deterministic)))
            {
                context.AddFilter(column.ColumnName)
                         .WithDataType(column.DataType)
                         .WithOperators(GetRelations(column));
            }

            return context;
        }

        public static IDesignContext AddOutputsForTable(this IDesignContext context, SchemaTable schemaTable, bool alwaysEncrypted)
        {
            // Uses every column rather than only the searchable ones, and tests IsEncrypted rather
            // than the encryption type, so with the flag set every encrypted column becomes an
            // output.
            foreach (var column in schemaTable.Columns.Values.Where(c => !c.IsEncrypted || alwaysEncrypted))
            {
                context.AddOutput(column.ColumnName)
                         .WithDataType(column.DataType);
            }

            return context;
        }

        /// <summary>
        /// Returns a combined flags value. An encrypted column gets Equals alone, whatever its
        /// type. Otherwise numeric, money and date/time types get Equals, NotEquals and the four
        /// ordering comparisons. Character, text and xml types get Equals, NotEquals, Like,
        /// Contains, StartsWith and EndsWith. Any other type, such as Bit, falls back to Equals and
        /// NotEquals.
        /// </summary>
        public static FilterOperator GetRelations(ColumnInfo columnInfo)
        {
            if (columnInfo.EncryptionType != null)
            {
                return FilterOperator.Equals;
            }

            switch (columnInfo.ProviderType)
            {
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
                    return FilterOperator.Equals | FilterOperator.NotEquals | FilterOperator.GreaterThanOrEquals
                                                | FilterOperator.GreaterThan | FilterOperator.LessThan
                                                | FilterOperator.LessThanOrEquals;

                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NVarChar:
                case SqlDbType.VarChar:
                    return FilterOperator.Equals | FilterOperator.NotEquals | FilterOperator.Like | FilterOperator.Contains
                                                | FilterOperator.StartsWith | FilterOperator.EndsWith;

                case SqlDbType.NText:
                case SqlDbType.Text:
                case SqlDbType.Xml:
                    return FilterOperator.Equals | FilterOperator.NotEquals | FilterOperator.Like | FilterOperator.Contains
                                                | FilterOperator.StartsWith | FilterOperator.EndsWith;

                default:
                    return FilterOperator.Equals | FilterOperator.NotEquals;
            }
        }
    }
}
