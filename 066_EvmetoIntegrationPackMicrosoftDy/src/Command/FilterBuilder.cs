/*
 * Turns the activity's filter criteria into service Filter objects, one per criterion and in the
 * same order. Each criterion's display name is resolved to the attribute's logical name. Its
 * relation is mapped to a Filter.Operator. Its value is converted to the CLR type matching the
 * attribute type. String values are also prepared for pattern matching: wildcards are escaped and,
 * for contains-style relations, the value is wrapped in "%".
 */
using System;
using System.Collections.Generic;
using global::Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class FilterBuilder
    {
        public static IList<Filter> BuildFilters(IExecuteContext ctx, IEntityInfo entity)
        {
            var filters = new List<Filter>();
            foreach (var activityFilter in ctx.ActivityFilters)
            {
                filters.Add(BuildFilter(activityFilter, entity));
            }
            return filters;
        }

        private static Filter BuildFilter(IFilterCriteria activityFilter, IEntityInfo entity)
        {
            // Criteria names are display names, and the Filter takes the logical name.
            var attr = entity.GetAttrByDisplayName(activityFilter.Name);
            var op = GetFilterOperator(activityFilter);
            var value = GetFilterValue(activityFilter, attr);
            return new Filter(attr.LogicalName, op, value);
        }

        private static object GetFilterValue(IFilterCriteria activityFilter, IAttributeInfo attr)
        {
            // The first matching branch wins, so string types are handled before every other
            // check.
            var attrType = attr.AttributeType;
            if (AttributeType.IsStringType(attrType))
            {
                return GetStringFilterValue(activityFilter);
            }
            if (AttributeType.DateTime == attrType)
            {
                return GetDateTimeFilterValue(activityFilter, attr);
            }
            if (AttributeType.Boolean == attrType)
            {
                return activityFilter.Value.AsBoolean();
            }
            if (AttributeType.Integer == attrType)
            {
                return GetIntegerFilterValue(activityFilter);
            }
            if (AttributeType.Double == attrType)
            {
                return activityFilter.Value.AsDouble();
            }
            if (AttributeType.BigInt == attrType)
            {
                return activityFilter.Value.AsInt64();
            }
            if (AttributeType.Decimal == attrType || AttributeType.Money == attrType)
            {
                return activityFilter.Value.AsDecimal();
            }
            if (AttributeType.IsEntityRefType(attrType) || AttributeType.Uniqueidentifier == attrType)
            {
                // Entity references and unique identifiers are parsed into a Guid. new Guid throws
                // a FormatException on text that is not a GUID.
                return new Guid(activityFilter.Value.AsString());
            }
            if (AttributeType.IsOptionSetValueType(attrType))
            {
                // The displayed option label is translated into its option value through the
                // attribute's option set.
                return GetOptionSetValue(activityFilter.Value.AsString(), attr);
            }
            // A managed property yields a bool only when its value type is Boolean. Every other
            // managed property is passed on as a string.
            if (AttributeType.ManagedProperty == attrType)
            {
                if (AttributeType.Boolean == attr.ManagedPropertyValueType)
                {
                    return activityFilter.Value.AsBoolean();
                }
                return activityFilter.Value.AsString();
            }
            throw new RunbookException("Unsupported filter value type " + attrType);
        }

        /// <summary>
        /// Only the listed relations change the text. Matches and DoesNotMatch pass the value
        /// through raw, so any wildcards the user typed stay active.
        /// </summary>
        private static object GetStringFilterValue(IFilterCriteria activityFilter)
        {
            var value = activityFilter.Value.AsString();
            switch (activityFilter.Relation)
            {
                case Relation.StartsWith:
                case Relation.EndsWith:
                    // EscapeWildCards returns null unchanged, so "?? """ turns a null value into
                    // an empty string here.
                    return EscapeWildCards(value) ?? "";
                case Relation.Contains:
                case Relation.DoesNotContain:
                    // "a_b" becomes "%a[_]b%". A null or empty value gives "%%".
                    return "%" + EscapeWildCards(value) + "%";
            }
            return value;
        }

        private static string EscapeWildCards(string value)
        {
            // "[" must be replaced first. If it were replaced later, it would re-escape the
            // brackets added for "_" and "%", turning "[_]" into "[[]_]". Example: "50%_off"
            // becomes "50[%][_]off".
            return value.IsNullOrEmpty() ? value : value.Replace("[", "[[]").Replace("_", "[_]").Replace("%", "[%]");
        }

        private static object GetDateTimeFilterValue(IFilterCriteria activityFilter, IAttributeInfo attr)
        {
            return AttributeInputValue.DateTimeValue(activityFilter.Value.AsString(), attr);
        }

        private static object GetIntegerFilterValue(IFilterCriteria activityFilter)
        {
            return AttributeInputValue.IntegerValue(activityFilter.Value.AsString());
        }

        private static object GetOptionSetValue(string displayValue, IAttributeInfo attr)
        {
            return attr.OptionsSet.GetOptionValue(displayValue);
        }

        /// <summary>
        /// After and Before are the date forms of greater-than and less-than. Matches and Contains
        /// both become Like, and their negations become NotLike. The difference is only in how
        /// GetStringFilterValue prepares the value.
        /// </summary>
        private static Filter.Operator GetFilterOperator(IFilterCriteria activityFilter)
        {
            switch (activityFilter.Relation)
            {
                case Relation.EqualTo:
                    return Filter.Operator.Equal;
                case Relation.NotEqualTo:
                    return Filter.Operator.NotEqual;
                case Relation.GreaterThan:
                case Relation.After:
                    return Filter.Operator.GreaterThan;
                case Relation.GreaterThanOrEqualTo:
                    return Filter.Operator.GreaterEqual;
                case Relation.LessThan:
                case Relation.Before:
                    return Filter.Operator.LessThan;
                case Relation.LessThanOrEqualTo:
                    return Filter.Operator.LessEqual;
                case Relation.StartsWith:
                    return Filter.Operator.BeginsWith;
                case Relation.EndsWith:
                    return Filter.Operator.EndsWith;
                case Relation.Matches:
                case Relation.Contains:
                    return Filter.Operator.Like;
                case Relation.DoesNotMatch:
                case Relation.DoesNotContain:
                    return Filter.Operator.NotLike;
                default:
                    throw new RunbookException(string.Format("Unsupported filter relation {0}", activityFilter.Relation));
            }
        }
    }
}
