/*
 * Extension methods that turn a table's schema into design-time filters and outputs, and map
 * Oracle and System.Data column types to the filter operator set a filter offers.
 * AddFiltersForTable and AddOutputsForTable each walk schemaTable.Columns once, in the
 * dictionary's enumeration order, and return the same context so calls can chain. The Select
 * designer calls both, and the Update designer calls only the filter one. ListRelations supplies
 * the operators for each filter.
 */
using System.Data;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;
using Evmeto.Oracle.Mixins;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Discovery
{
    public static class DesignContextMixins
    {
        public static IDesignContext AddFiltersForTable(
            this IDesignContext context,
            SchemaTable schemaTable)
        {
            // Only columns whose provider type reports searchable get a filter. A column whose
            // IsSearchable returns false is left out here, but it still becomes an output in
            // AddOutputsForTable.
            foreach(var column in schemaTable.Columns.Values)
            {
                if(!column.ProviderType.IsSearchable())
                {
                    continue;
                }

                // The filter's type comes from column.DataType, while outputs below take theirs
                // from ProviderType.ToClrType(), so the two can differ for the same column.
                context
                    .AddFilter(column.ColumnName)
                    .WithDataType(column.DataType)
                    .WithOperators(column.ProviderType.ListRelations());
            }

            return context;
        }

        public static IDesignContext AddOutputsForTable(
            this IDesignContext context,
            SchemaTable schemaTable)
        {
            foreach(var column in schemaTable.Columns.Values)
            {
                // Every column becomes an output, with no searchability check.
                context
                    .AddOutput(column.ColumnName)
                    .WithDataType(column.ProviderType.ToClrType());
            }

            return context;
        }

        /// <summary>
        /// Boolean offers only equality, character and XML kinds get the string operators, and
        /// numeric, date, timestamp and interval kinds get the numeric ones. Any other kind, such
        /// as OracleDbType.Raw, falls to the default and offers only EqualTo.
        /// </summary>
        public static FilterOperator ListRelations(
            this OracleDbType dbType)
        {
            switch (dbType)
            {
                case OracleDbType.Boolean:
                    return FilterOperator.EqualTo;

                case OracleDbType.Char:
                case OracleDbType.NClob:
                case OracleDbType.NChar:
                case OracleDbType.NVarchar2:
                case OracleDbType.Varchar2:
                case OracleDbType.XmlType:
                    return FilterOperator.String;

                case OracleDbType.Byte:
                case OracleDbType.Date:
                case OracleDbType.Decimal:
                case OracleDbType.Double:
                case OracleDbType.Int16:
                case OracleDbType.Int32:
                case OracleDbType.Int64:
                case OracleDbType.IntervalDS:
                case OracleDbType.IntervalYM:
                case OracleDbType.Single:
                case OracleDbType.TimeStamp:
                case OracleDbType.TimeStampLTZ:
                case OracleDbType.TimeStampTZ:
                case OracleDbType.BinaryDouble:
                case OracleDbType.BinaryFloat:
                    return FilterOperator.Numeric;

                default:
                    return FilterOperator.EqualTo;
            }
        }

        /// <summary>
        /// Same grouping for System.Data.DbType: Guid counts as a string, and the unsigned and date
        /// kinds count as numeric. Anything unlisted, such as DbType.Binary, offers only EqualTo.
        /// </summary>
        public static FilterOperator GetRelations(this DbType type)
        {
            switch(type)
            {
                case DbType.AnsiString:
                case DbType.Guid:
                case DbType.String:
                case DbType.AnsiStringFixedLength:
                case DbType.StringFixedLength:
                case DbType.Xml:
                    return FilterOperator.String;

                case DbType.Boolean:
                    return FilterOperator.EqualTo;

                case DbType.Byte:
                case DbType.Date:
                case DbType.DateTime:
                case DbType.Decimal:
                case DbType.Double:
                case DbType.Int16:
                case DbType.Int32:
                case DbType.Int64:
                case DbType.SByte:
                case DbType.Single:
                case DbType.Time:
                case DbType.UInt16:
                case DbType.UInt32:
                case DbType.UInt64:
                case DbType.DateTime2:
                case DbType.DateTimeOffset:
                    return FilterOperator.Numeric;

                default:
                    return FilterOperator.EqualTo;
            }
        }
    }
}
