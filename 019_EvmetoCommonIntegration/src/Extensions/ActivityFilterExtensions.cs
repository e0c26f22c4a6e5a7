using System;
using Evmeto.Common.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Extension methods for IActivityFilter
    /// </summary>
    public static class ActivityFilterExtensions
    {
        /// <summary>
        /// Specify a type-based browser for the filter value, based on the parameter type.
        /// </summary>
        /// <param name="source">Activity filter.</param>
        /// <param name="dataType">CLR type to design this input for.</param>
        /// <returns>The activity filter, to enable fluent extension method invocation.</returns>
        public static IActivityFilter WithTypeBrowser(this IActivityFilter source, Type dataType)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // There is no return here, so an enum type still goes on to the bool and DateTime
            // checks before falling through to return source.
            if (dataType.IsEnum)
            {
                source.WithListBrowser(EnumHelper.GetEnumDescriptions(dataType));
            }

            // The order of these checks does not affect the result, since a type matches at most
            // one of them.
            if (dataType == typeof(bool))
            {
                return source.WithBooleanBrowser();
            }

            if (dataType == typeof(DateTime))
            {
                return source.WithDateTimeBrowser();
            }

            return source;
        }

        /// <summary>
        /// Specify the standard filter relations for the data type a filter is designed for.
        /// </summary>
        /// <param name="source">Activity filter.</param>
        /// <param name="dataType">CLR type a filter is designed for.</param>
        /// <returns>The activity filter, to enable fluent extension method invocation.</returns>
        public static IActivityFilter WithStandardRelations(this IActivityFilter source, Type dataType)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // DateTime is handled first because its TypeCode is DateTime, which the switch does
            // not list.
            if (dataType == typeof(DateTime))
            {
                return source.WithRelations(Relation.EqualTo |
                                            Relation.NotEqualTo |
                                            Relation.LessThan |
                                            Relation.LessThanOrEqualTo |
                                            Relation.GreaterThan |
                                            Relation.GreaterThanOrEqualTo);
            }

            switch (dataType.IsEnum ? TypeCode.Object : Type.GetTypeCode(dataType))
            {
                // Char counts as ordered here, so it gets the comparison relations and not the
                // string relations.
                case TypeCode.Char:
                case TypeCode.Byte:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return source.WithRelations(Relation.EqualTo |
                                                Relation.NotEqualTo |
                                                Relation.LessThan |
                                                Relation.LessThanOrEqualTo |
                                                Relation.GreaterThan |
                                                Relation.GreaterThanOrEqualTo);
                // Only strings get the text-matching and pattern relations.
                case TypeCode.String:
                    return source.WithRelations(Relation.EqualTo |
                                                Relation.NotEqualTo |
                                                Relation.Contains |
                                                Relation.DoesNotContain |
                                                Relation.StartsWith |
                                                Relation.EndsWith |
                                                Relation.MatchesPattern |
                                                Relation.DoesNotMatchPattern);
            }

            // Bool, enums, Object and all other types get only equality relations.
            return source.WithRelations(Relation.EqualTo | Relation.NotEqualTo);
        }
    }
}
