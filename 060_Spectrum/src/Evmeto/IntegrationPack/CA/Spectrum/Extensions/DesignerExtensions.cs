/*
 * Maps a .NET type to the comparison operators, value picker and output data type that
 * Orchestrator designer filters and outputs present, and can attach a fixed list of choices. Each
 * method configures the filter or output it extends and returns a filter or output, so calls can
 * be chained, such as filter.WithRelation(t).WithBrowser(t).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.CA.Spectrum.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Extensions
{
    public static class DesignerExtensions
    {
        /// <summary>
        /// The specific types are matched by exact type before the type-code switch; TimeSpan
        /// reports TypeCode.Object, so without its check here it would get the text operators of
        /// the default branch.
        /// </summary>
        public static IActivityFilter WithRelation(this IActivityFilter filter, Type type)
        {
            if (type == typeof(TimeSpan))
            {
                filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.GreaterThan |
                                     Relation.GreaterThanOrEqualTo | Relation.LessThan |
                                     Relation.LessThanOrEqualTo);

                return filter;
            }

            // ModelId, IpAddress and Data.Enum allow only equality tests, with no ordering or
            // substring operators.
            if (type == typeof(ModelId))
            {
                filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo);

                return filter;
            }

            if (type == typeof(IpAddress))
            {
                filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo);

                return filter;
            }

            if (type == typeof(Data.Enum))
            {
                filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo);

                return filter;
            }

            // The remaining types are grouped by TypeCode; a null type gives TypeCode.Empty and
            // falls to the default branch.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo);

                    break;
                case TypeCode.DateTime:
                    filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.GreaterThan |
                                         Relation.GreaterThanOrEqualTo | Relation.LessThan |
                                         Relation.LessThanOrEqualTo);

                    break;
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    // Unlike the other branches, this returns what WithRelations returns instead
                    // of breaking and returning filter at the end.
                    return filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.GreaterThan |
                                                Relation.GreaterThanOrEqualTo | Relation.LessThan |
                                                Relation.LessThanOrEqualTo);

                // String, Char and any type reported as TypeCode.Object get the text operators;
                // for example, a string property offers Contains and StartsWith but not
                // GreaterThan.
                default:
                    filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains |
                                         Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith);

                    break;                
            }

            return filter;
        }

        /// <summary>
        /// Only Boolean and DateTime get a value picker; every other type returns the filter
        /// unchanged.
        /// </summary>
        public static IActivityFilter WithBrowser(this IActivityFilter filter, Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return filter.WithBooleanBrowser();

                case TypeCode.DateTime:
                    return filter.WithDateTimeBrowser();

                default:
                    return filter;
            }
        }
        /// <summary>
        /// Adds a custom list to an Orchestrator activity filter.
        /// </summary>
        /// <param name="values">The values to offer in the list.</param>
        public static IActivityFilter WithChoices(this IActivityFilter filter, IEnumerable<string> values)
        {
            // Count() enumerates the whole sequence; an empty sequence leaves the filter without a
            // list browser, and a null values argument throws ArgumentNullException.
            if (values.Count() != 0)
                filter.WithListBrowser(values);

            return filter;
        }

        /// <summary>
        /// Integer, floating-point and decimal types become number outputs and DateTime a date-time
        /// output; Boolean, TimeSpan and every other type become strings.
        /// </summary>
        public static IActivityOutput WithType(this IActivityOutput output, Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return output.AsNumber();

                case TypeCode.DateTime:
                    return output.AsDateTime();

                default:
                    return output.AsString();
            }
        }
    }
}
