/*
 * Extension methods that set up Orchestrator designer inputs, filters and outputs from a
 * ServiceNow FieldType. For inputs, the type chooses a browser. For filters, it chooses the set of
 * allowed relations and sometimes a browser. For outputs, it chooses the published data type. Each
 * public overload taking a FieldType hands its DataType to a private overload taking a Type, and
 * that overload switches on the type code.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Extensions
{
    public static class DesignerExtensions
    {
        public static IActivityInput WithType(this IActivityInput input, FieldType fieldType)
        {
            // The named argument "type" picks the private overload taking a Type; without it, this
            // call would bind back to itself.
            return input.WithType(type: fieldType.DataType);
        }

        private static IActivityInput WithType(this IActivityInput input, Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return input.WithBooleanBrowser();
                case TypeCode.DateTime:
                    return input.WithDateTimeBrowser();
                default:
                    // Numbers, strings and every other type keep a plain text input with no
                    // browser.
                    return input;
            }
        }

        public static IEnumerable<IInputDesignContext> NotRequired(this IEnumerable<IInputDesignContext> source)
        { 
            // ToList makes each NotRequired call run right away instead of waiting until the
            // result is enumerated.
            return source.Select(x => x.NotRequired()).ToList();
        }

        public static IActivityFilter WithType(this IActivityFilter filter, FieldType type)
        {
            // A glide_list field is checked by name before its data type, so it only ever allows
            // Contains and NotContains.
            if (type.Name == "glide_list")
            {
                filter.WithRelations(Relation.Contains | Relation.NotContains);
                return filter;
            }

            // Duration and time values get the ordering relations but no date-time browser.
            if (type.DataType == typeof (GlideDuration) || type.DataType == typeof (GlideTime))
            {
                filter.WithRelations(Relation.EqualsTo | Relation.NotEqualTo | Relation.After | Relation.Before | Relation.Since | Relation.Until);
                return filter;
            }

            switch (Type.GetTypeCode(type.DataType))
            {
                case TypeCode.Boolean:
                    filter.WithRelations(Relation.EqualsTo | Relation.NotEqualTo);
                    return filter.WithBooleanBrowser();
                case TypeCode.DateTime:
                    filter.WithRelations(Relation.EqualsTo | Relation.NotEqualTo | Relation.After | Relation.Before | Relation.Since | Relation.Until);
                    return filter.WithDateTimeBrowser();
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    // Numeric fields use After, Before, Since and Until for comparison; Operator
                    // maps these to >, <, >= and <=.
                    return filter.WithRelations(Relation.EqualsTo | Relation.NotEqualTo | Relation.After | Relation.Before | Relation.Since | Relation.Until);
                default:
                    // Strings and any unmatched type get text relations and no browser.
                    filter.WithRelations(Relation.EqualsTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.NotContains);
                    return filter;
            }
        }

        public static IActivityFilter WithChoices(this IActivityFilter filter, IEnumerable<string> values)
        {
            // Count enumerates the values once; an empty sequence adds no browser, so the filter
            // stays free text.
            if (values.Count() != 0)
            {
                filter.WithListBrowser(values);
            }

            return filter;
        }

        public static IActivityOutput WithType(this IActivityOutput output, FieldType type)
        {
            // currency and price are matched by type name and published as strings before their
            // data type is looked at.
            if (type.Name == "currency" || type.Name == "price")
            {
                return output.AsString();
            }
            
            return output.WithType(type.DataType);
        }

        private static IActivityOutput WithType(this IActivityOutput output, Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return output.AsNumber();
                case TypeCode.DateTime:
                    return output.AsDateTime();
                default:
                    // Boolean and any other type code not listed above are published as strings.
                    return output.AsString();
            }
        }
    }
}
