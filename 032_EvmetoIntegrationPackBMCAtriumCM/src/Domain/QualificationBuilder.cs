/*
 * Turns a set of filter criteria into one Remedy qualification string. Each criterion is matched
 * to a class attribute by name or id, and its value is converted for that attribute's data type.
 * It then becomes a clause for its relation, and the clauses are joined with " AND ". An empty
 * filter set gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using StringExtensions = Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions.StringExtensions;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    public class QualificationBuilder
    {
        private readonly IEnumerable<IFilterCriteria> _filters;
        private readonly List<AttributeInfo> _attributes;

        public QualificationBuilder(IEnumerable<IFilterCriteria> filters, IEnumerable<AttributeInfo> attributes)
        {
            _filters = filters;
            // Materialised once at construction because every filter does a lookup in it; the
            // filters themselves are enumerated on each GenerateQualifier call.
            _attributes = attributes.ToList();
        }

        public string GenerateQualifier()
        {
            return string.Join(" AND ", _filters.Select(GenerateQualifier).ToArray());
        }

        private string GenerateQualifier(IFilterCriteria source)
        {
            var field = _attributes.FindByNameOrId(source.Name);
            // The value is converted to text once, before the relation is chosen, so every clause
            // builder receives a string.
            var value = source.Value.ToQueryValue(field.DataType).ToString();

            switch (source.Relation)
            {
                case Relation.EqualTo:               return GenerateQualifier(field, "=", value);
                case Relation.NotEqualTo:            return GenerateQualifier(field, "!=", value);
                case Relation.LessThan:              return GenerateQualifier(field, "<", value);
                case Relation.LessThanOrEqualTo:     return GenerateQualifier(field, "<=", value);
                case Relation.GreaterThan:           return GenerateQualifier(field, ">", value);
                case Relation.GreaterThanOrEqualTo:  return GenerateQualifier(field, ">=", value);
                case Relation.Contains:              return Contains(field, value);
                case Relation.DoesNotContain:        return DoesNotContain(field, value);
                // Matches passes the value through unchanged, so any wildcards the user wrote stay
                // active. Contains, StartsWith and EndsWith strip wildcards first.
                case Relation.Matches:               return GenerateQualifier(field, "LIKE", value);
                case Relation.DoesNotMatch:          return DoesNotMatch(field, value);
                case Relation.StartsWith:            return StartsWith(field, value);
                case Relation.EndsWith:              return EndsWith(field, value);
                default:
                    throw new ArgumentException("Unsupported filter operation requested.");
            }
        }

        /// <summary>
        /// Numeric types are compared unquoted, while everything else is double-quoted with its
        /// embedded quotes doubled. For example, Status EqualTo Open gives 'Status' = "Open", and
        /// Count GreaterThan 5 on a numeric field gives 'Count' &gt; 5.
        /// </summary>
        private static string GenerateQualifier(AttributeInfo attribute, string relation, string value)
        {
            return attribute.DataType.IsNumeric() 
                ? "'{0}' {1} {2}".FormatWith(attribute.Name, relation, value)
                : "'{0}' {1} \"{2}\"".FormatWith(attribute.Name, relation, QuoteText(value));
        }

        private static string QuoteText(string value)
        {
            // Doubling escapes a quote inside a Remedy string literal: a"b becomes a""b. A null
            // value is returned as null.
            return value == null ? value : value.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Wraps the whole LIKE clause in NOT, giving for example NOT 'Name' LIKE "x%".
        /// </summary>
        private static string DoesNotMatch(AttributeInfo field, string value)
        {
            return "NOT {0}".FormatWith(GenerateQualifier(field, "LIKE", value));
        }

        private static string DoesNotContain(AttributeInfo field, string value)
        {
            return "NOT {0}".FormatWith(Contains(field, value));
        }

        /// <summary>
        /// Always quoted, even for numeric fields, because LIKE patterns are text. The value abc
        /// gives 'Name' LIKE "%abc%".
        /// </summary>
        private static string Contains(AttributeInfo field, string value)
        {
            return "'{0}' LIKE \"%{1}%\"".FormatWith(field.Name, QuoteText(StringExtensions.TrimWildcards(value)));
        }

        /// <summary>
        /// Anchors the pattern at the start: abc gives 'Name' LIKE "abc%".
        /// </summary>
        private static string StartsWith(AttributeInfo field, string value)
        {
            return "'{0}' LIKE \"{1}%\"".FormatWith(field.Name, QuoteText(StringExtensions.TrimWildcards(value)));
        }

        /// <summary>
        /// Anchors the pattern at the end: abc gives 'Name' LIKE "%abc".
        /// </summary>
        private static string EndsWith(AttributeInfo field, string value)
        {
            return "'{0}' LIKE \"%{1}\"".FormatWith(field.Name, QuoteText(StringExtensions.TrimWildcards(value)));
        }
    }
}
