using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="IActivityFilter"/> instances.
    /// </summary>
    public static class ActivityFilterExtensions
    {
        /// <summary>
        /// Uses the specified type to determine the type browser to use, if any.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="dataType">The type.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static IActivityFilter WithTypeBrowser(this IActivityFilter source, Type dataType)
        {
            if (null == source)
                throw new ArgumentNullException(nameof(source));

            // Only bool and DateTime get a browser; every other type, including null, is returned
            // unchanged.
            if (dataType == typeof(bool))
                return source.WithBooleanBrowser();

            if (dataType == typeof(DateTime))
                return source.WithDateTimeBrowser();

            return source;
        }

        /// <summary>
        /// Uses the specified output type to determine the supported relations.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>The source instance.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static IActivityFilter WithStandardRelations(this IActivityFilter source, Type dataType)
        {
            if (null == source)
                throw new ArgumentNullException(nameof(source));

            // DateTime is checked before the switch because it gets ordering relations here, while
            // the DateTime case in the switch only allows equality.
            if (dataType == typeof(DateTime))
            {
                return source.WithRelations(Relation.EqualTo
                                            | Relation.NotEqualTo
                                            | Relation.GreaterThanOrEqualTo
                                            | Relation.LessThanOrEqualTo
                                            | Relation.GreaterThan
                                            | Relation.LessThan);
            }

            // A null dataType gives TypeCode.Empty and an enum is taken as Object, so both fall to
            // the default equality-only relations.
            switch (dataType != null && dataType.IsEnum ? TypeCode.Object : Type.GetTypeCode(dataType))
            {
                case TypeCode.String:
                    return source.WithRelations(Relation.EqualTo
                                                | Relation.NotEqualTo
                                                | Relation.Contains
                                                | Relation.DoesNotContain
                                                | Relation.StartsWith
                                                | Relation.DoesNotStartWith
                                                | Relation.EndsWith
                                                | Relation.DoesNotEndWith);

                case TypeCode.Byte:
                case TypeCode.Char:
                case TypeCode.Decimal:
                case TypeCode.Double:
                // Char is treated as numeric here as well, matching TypeExtensions.IsNumeric.
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return source.WithRelations(Relation.EqualTo
                                                | Relation.NotEqualTo
                                                | Relation.GreaterThanOrEqualTo
                                                | Relation.LessThanOrEqualTo
                                                | Relation.GreaterThan
                                                | Relation.LessThan);

                // This case is reached only for types reporting TypeCode.DateTime that are not
                // System.DateTime, since DateTime returns above.
                case TypeCode.DateTime:
                default:
                    return source.WithRelations(Relation.EqualTo | Relation.NotEqualTo);
            }
        }
    }
}
