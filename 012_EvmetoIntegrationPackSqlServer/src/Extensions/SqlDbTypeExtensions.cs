using System;
using System.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Extensions
{
    /// <summary>
    /// What the pack can do with a column or parameter of a given SQL Server type, and how the
    /// designer shows it.
    /// </summary>
    public static class SqlDbTypeExtensions
    {
        /// <summary>
        /// Structured (table-valued) and user-defined types cannot be given as activity inputs.
        /// </summary>
        public static bool IsInputSupported(this SqlDbType type)
        {
            return type != SqlDbType.Structured && type != SqlDbType.Udt && type != SqlDbType.Variant;
        }

        /// <summary>
        /// Large and binary types cannot be compared in a WHERE clause.
        /// </summary>
        public static bool IsSearchingSupported(this SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.Image:
                case SqlDbType.Text:
                case SqlDbType.NText:
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Timestamp:
                case SqlDbType.Xml:
                    return false;
                default:
                    return type.IsInputSupported();
            }
        }

        public static Type ToDataType(this SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt: return typeof(long);
                case SqlDbType.Int: return typeof(int);
                case SqlDbType.SmallInt: return typeof(short);
                case SqlDbType.TinyInt: return typeof(byte);
                case SqlDbType.Bit: return typeof(bool);
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney: return typeof(decimal);
                case SqlDbType.Float: return typeof(double);
                case SqlDbType.Real: return typeof(float);
                case SqlDbType.Date:
                case SqlDbType.DateTime:
                case SqlDbType.DateTime2:
                case SqlDbType.SmallDateTime: return typeof(DateTime);
                case SqlDbType.DateTimeOffset: return typeof(DateTimeOffset);
                case SqlDbType.Time: return typeof(TimeSpan);
                case SqlDbType.UniqueIdentifier: return typeof(Guid);
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Image:
                case SqlDbType.Timestamp: return typeof(byte[]);
                default: return typeof(string);
            }
        }

        private static bool IsNumber(SqlDbType type)
        {
            var dataType = type.ToDataType();
            return dataType != typeof(bool) && (dataType.IsPrimitive || dataType == typeof(decimal));
        }

        private static bool IsDateTime(SqlDbType type)
        {
            return type.ToDataType() == typeof(DateTime);
        }

        public static IActivityInput WithTypeBrowser(this IActivityInput input, SqlDbType type)
        {
            if (type == SqlDbType.Bit)
                return input.WithBooleanBrowser();
            return IsDateTime(type) ? input.WithDateTimeBrowser() : input;
        }

        public static IActivityFilter WithTypeBrowser(this IActivityFilter filter, SqlDbType type)
        {
            if (type == SqlDbType.Bit)
                return filter.WithBooleanBrowser();
            return IsDateTime(type) ? filter.WithDateTimeBrowser() : filter;
        }

        /// <summary>
        /// Numbers and dates compare by order, bits by equality, text also by pattern.
        /// </summary>
        public static IActivityFilter WithTypeRelations(this IActivityFilter filter, SqlDbType type)
        {
            if (type == SqlDbType.Bit || type == SqlDbType.UniqueIdentifier)
                return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo);
            if (IsNumber(type))
                return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo);
            if (IsDateTime(type) || type == SqlDbType.DateTimeOffset || type == SqlDbType.Time)
                return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Before | Relation.After);
            return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith);
        }

        public static IActivityOutput WithType(this IActivityOutput output, SqlDbType type)
        {
            if (IsNumber(type))
                return output.AsNumber();
            return IsDateTime(type) ? output.AsDateTime() : output.AsString();
        }
    }
}
