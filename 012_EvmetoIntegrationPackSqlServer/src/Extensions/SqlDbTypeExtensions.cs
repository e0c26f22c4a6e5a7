/*
 * Sorts SQL Server types into bits, numbers, dates and everything else. For each group it picks
 * the designer's value browser, the filter relations offered and the output type. The private
 * IsNumber and IsDateTime tests work on the .NET type that the SQL type maps to.
 */
using System;
using System.Data;
using Evmeto.SqlServer.Domain;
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
        /// Columns and parameters that take a single written value (see SqlDbTypeEx.IsWriteable).
        /// </summary>
        public static bool IsInputSupported(this SqlDbType type) => type.IsWriteable();

        public static bool IsSearchingSupported(this SqlDbType type) => type.IsSearchable();

        /// <summary>
        /// bool is a primitive .NET type, so it is ruled out first; decimal is not primitive, so it
        /// is added by name.
        /// </summary>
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
            // Bit is tested before dates and gets the true/false browser. Every other type keeps
            // the plain input unless it maps to DateTime.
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
            // Order matters here: bits and unique identifiers are limited to equality before the
            // number test can run.
            if (type == SqlDbType.Bit || type == SqlDbType.UniqueIdentifier)
                return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo);
            if (IsNumber(type))
                return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo);
            // DateTimeOffset and Time are listed by name beside the IsDateTime test, so filters on
            // them offer Before and After as well.
            if (IsDateTime(type) || type == SqlDbType.DateTimeOffset || type == SqlDbType.Time)
                return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Before | Relation.After);
            // Every remaining type, text included, gets equality plus Contains, DoesNotContain,
            // StartsWith and EndsWith. DoesNotStartWith, DoesNotEndWith and the match relations
            // are not offered.
            return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith);
        }

        /// <summary>
        /// Numbers publish as number outputs and DateTime types as dates. All others, bits among
        /// them, publish as strings.
        /// </summary>
        public static IActivityOutput WithType(this IActivityOutput output, SqlDbType type)
        {
            if (IsNumber(type))
                return output.AsNumber();
            return IsDateTime(type) ? output.AsDateTime() : output.AsString();
        }
    }
}
