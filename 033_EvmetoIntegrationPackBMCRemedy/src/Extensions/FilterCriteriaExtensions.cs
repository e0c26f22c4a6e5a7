/*
 * Turns one Orchestrator filter criterion into a Remedy query clause of the form 'fieldId'
 * operator value. The field is looked up by name or ID, the value is converted according to that
 * field's data type, and the relation picks the operator or a LIKE pattern. Numeric data types are
 * written bare, and every other type is quoted with embedded double quotes doubled. Negated
 * relations wrap the positive clause in NOT.
 */
using System.Collections.Generic;
using ActivityRelation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;
using RemedyRelation = Evmeto.IntegrationPack.BMC.Remedy.Interface.Relation;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="IFilterCriteria"/>
    /// </summary>
    public static class FilterCriteriaExtensions
    {
        /// <summary>
        /// Generates a query strings that can executed using the Remedy Service components
        /// </summary>
        /// <param name="source">The source filter</param>
        /// <param name="fields">A list of fields available on the target object</param>
        /// <returns>A query formatted as "'2' = "7" AND '9' &lt; "12.5"</returns>
        public static string GenerateQuery(this IFilterCriteria source, IEnumerable<RemedyField> fields)
        {
            // FindByNameOrId throws when neither a name nor a numeric ID matches, so an unknown
            // filter name fails before the relation is looked at.
            var field = fields.FindByNameOrId(source.Name);
            // The value is converted once, based on the field's data type, so every branch below
            // gets the same string.
            var value = source.Value.ToQueryValue(field.DataType).ToString();

            switch (source.Relation)
            {
                case ActivityRelation.EqualTo:
                    return GenerateQuery(field, "=", value);
                case ActivityRelation.NotEqualTo:
                    return GenerateQuery(field, "!=", value);
                case ActivityRelation.LessThan:
                    return GenerateQuery(field, "<", value);
                case ActivityRelation.LessThanOrEqualTo:
                    return GenerateQuery(field, "<=", value);
                case ActivityRelation.GreaterThan:
                    return GenerateQuery(field, ">", value);
                case ActivityRelation.GreaterThanOrEqualTo:
                    return GenerateQuery(field, ">=", value);
                case ActivityRelation.Contains:
                    return Contains(field, value);
                case ActivityRelation.DoesNotContain:
                    return DoesNotContain(field, value);
                case ActivityRelation.Matches:
                    // The value reaches LIKE without TrimWildcards, so any pattern characters the
                    // user typed are kept.
                    return GenerateQuery(field, "LIKE", value);
                case ActivityRelation.DoesNotMatch:
                    return DoesNotMatch(field, value);
                case ActivityRelation.StartsWith:
                    return StartsWith(field, value);
                case ActivityRelation.EndsWith:
                    return EndsWith(field, value);
                // Any relation value not listed above, such as a combination of flags, ends up
                // here.
                default:
                    throw new ArgumentException("Unsupported filter operation requested.");
            }
        }

        /// <summary>
        /// For example, Integer field 2 with "=" and "7" gives '2' = 7, and Character field 9 with
        /// a"b gives '9' = "a""b".
        /// </summary>
        private static string GenerateQuery(RemedyField field, string relation, string value)
        {
            if (field.DataType.IsNumeric())
            {
                return "'{0}' {1} {2}".FormatWith(field.Id, relation, value);
            }

            return "'{0}' {1} \"{2}\"".FormatWith(field.Id, relation, EscapeQuotes(value));
        }

        private static string EscapeQuotes(string value)
        {
            return value == null ? string.Empty : value.Replace("\"", "\"\"");
        }

        private static string DoesNotMatch(RemedyField field, string value)
        {
            // Goes through the shared builder, so a numeric field gets an unquoted LIKE operand.
            return "NOT {0}".FormatWith(GenerateQuery(field, "LIKE", value));
        }

        private static string DoesNotContain(RemedyField field, string value)
        {
            return "NOT {0}".FormatWith(Contains(field, value));
        }

        private static string Contains(RemedyField field, string value)
        {
            // The pattern is always quoted, whatever the data type. For example, field 9 with abc
            // gives '9' LIKE "%abc%".
            return "'{0}' LIKE \"%{1}%\"".FormatWith(field.Id, EscapeQuotes(value.TrimWildcards()));
        }

        private static string StartsWith(RemedyField field, string value)
        {
            return "'{0}' LIKE \"{1}%\"".FormatWith(field.Id, EscapeQuotes(value.TrimWildcards()));
        }

        private static string EndsWith(RemedyField field, string value)
        {
            return "'{0}' LIKE \"%{1}\"".FormatWith(field.Id, EscapeQuotes(value.TrimWildcards()));
        }
    }
}
