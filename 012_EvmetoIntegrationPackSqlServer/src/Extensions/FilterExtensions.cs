/*
 * Every filter becomes one condition, and every condition that takes a value gets the next
 * numbered parameter. GenerateClause and BindParameters in the command builder both skip the
 * filters that IsParameterRequired rejects, so clause numbers and bound values stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Evmeto.SqlServer.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Extensions
{
    /// <summary>
    /// Turns Orchestrator filters into a WHERE clause with positional parameters (@P0, @P1, ...)
    /// and gives the value bound to each.
    /// </summary>
    public static class FilterExtensions
    {
        /// <summary>
        /// Several relations share one operator: Before and After are the date forms of &lt; and
        /// &gt;, and all the pattern relations become LIKE or NOT LIKE, with their wildcards added
        /// by GetParameterValue.
        /// </summary>
        public static string GetOperator(this Relation relation)
        {
            switch (relation)
            {
                case Relation.EqualTo: return "=";
                case Relation.NotEqualTo: return "<>";
                case Relation.LessThan:
                case Relation.Before: return "<";
                case Relation.LessThanOrEqualTo: return "<=";
                case Relation.GreaterThan:
                case Relation.After: return ">";
                case Relation.GreaterThanOrEqualTo: return ">=";
                case Relation.Contains:
                case Relation.StartsWith:
                case Relation.EndsWith:
                case Relation.Matches: return "LIKE";
                case Relation.DoesNotContain:
                case Relation.DoesNotStartWith:
                case Relation.DoesNotEndWith:
                case Relation.DoesNotMatch: return "NOT LIKE";
                default: throw new NotSupportedException("The filter relation " + relation + " is not supported.");
            }
        }

        /// <summary>
        /// A value of NULL with equal or not equal is written as IS (NOT) NULL and takes no
        /// parameter.
        /// </summary>
        public static bool IsParameterRequired(this IFilterCriteria filter)
        {
            // Only the text NULL counts, in any letter case. An empty value still takes a
            // parameter, and NULL with any other relation, such as LessThan, is bound as an
            // ordinary value.
            return !(string.Equals(filter.Value.AsString(), "NULL", StringComparison.OrdinalIgnoreCase)
                && (filter.Relation == Relation.EqualTo || filter.Relation == Relation.NotEqualTo));
        }

        public static string GenerateWhereClause(this IEnumerable<IFilterCriteria> filters)
        {
            var index = 0;
            // ToArray runs the Select once, in filter order, so the shared index numbers the
            // parameters without gaps. The column is the filter's name as given; it is not looked
            // up in a table.
            var clauses = filters.Select(filter => GenerateClause(Strings.EncloseInBrackets(filter.Name), filter, ref index)).ToArray();
            return "WHERE " + string.Join(" AND ", clauses);
        }

        public static string GenerateClause(string column, IFilterCriteria filter, ref int index)
        {
            // Takes no parameter and does not advance the index. For the filters A = 5, B = NULL
            // and C > 3, the clauses are [A] = @P0, [B] IS NULL and [C] > @P1.
            if (!filter.IsParameterRequired())
                return column + (filter.Relation == Relation.EqualTo ? " IS NULL" : " IS NOT NULL");
            return column + " " + filter.Relation.GetOperator() + " " + Strings.GetParameterName(index++);
        }

        /// <summary>
        /// The filter's value converted to the column's type; for the pattern relations the text
        /// gets the wildcards that LIKE needs.
        /// </summary>
        public static object GetParameterValue(this IFilterCriteria filter, SqlDbType type)
        {
            // Pattern values stay text whatever the column type: Contains with abc binds %abc%,
            // StartsWith binds abc%, and Matches binds the text as given, so its own % and _
            // apply.
            switch (filter.Relation)
            {
                case Relation.Contains:
                case Relation.DoesNotContain: return "%" + filter.Value.AsString() + "%";
                case Relation.StartsWith:
                case Relation.DoesNotStartWith: return filter.Value.AsString() + "%";
                case Relation.EndsWith:
                case Relation.DoesNotEndWith: return "%" + filter.Value.AsString();
                case Relation.Matches:
                case Relation.DoesNotMatch: return filter.Value.AsString();
                // Any other relation binds the value converted to the .NET type mapped from the
                // column's SQL type.
                default: return filter.Value.As(type.ToDataType());
            }
        }
    }
}
