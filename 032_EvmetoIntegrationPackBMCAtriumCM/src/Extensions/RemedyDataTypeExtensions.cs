/*
 * Classifies Remedy data types: which ones the pack handles, which ones count as numeric, and
 * which filter relations each one allows. GetFilterRelations feeds the filter setup in
 * ActivityFilterExtensions.
 */
using System;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class RemedyDataTypeExtensions
    {
        public static bool IsSupported(this RemedyDataType source)
        {
            switch (source)
            {
                case RemedyDataType.Integer:
                case RemedyDataType.Real:
                case RemedyDataType.Character:
                case RemedyDataType.Diary:
                case RemedyDataType.Enum:
                case RemedyDataType.DateTime:
                case RemedyDataType.Ulong:
                case RemedyDataType.Decimal:
                case RemedyDataType.Currency:
                case RemedyDataType.DateOnly:
                case RemedyDataType.Time:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// DateTime, DateOnly and Time count as numeric here, but Currency does not, even though
        /// Currency is supported.
        /// </summary>
        public static bool IsNumeric(this RemedyDataType source)
        {
            switch (source)
            {
                case RemedyDataType.Integer:
                case RemedyDataType.Real:
                case RemedyDataType.DateTime:
                case RemedyDataType.Ulong:
                case RemedyDataType.Decimal:
                case RemedyDataType.DateOnly:
                case RemedyDataType.Time:
                    return true;

                default:
                    return false;
            }
        }

        public static Relation GetFilterRelations(this RemedyDataType source)
        {
            switch (source)
            {
                case RemedyDataType.Integer:
                case RemedyDataType.Real:
                case RemedyDataType.DateTime:
                case RemedyDataType.Ulong:
                case RemedyDataType.Decimal:
                case RemedyDataType.Currency:
                case RemedyDataType.DateOnly:
                case RemedyDataType.Time:
                    // The relation flags are combined with bitwise OR into one value. Currency and
                    // the date and time types get the same six comparisons as the number types.
                    return Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo;

                case RemedyDataType.Diary:
                    // Diary gets only the contains and match relations, with no equality
                    // relations.
                    return Relation.Contains | Relation.DoesNotContain | Relation.Matches | Relation.DoesNotMatch;

                case RemedyDataType.Character:
                    return Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch;

                // Enum, and any unsupported type, falls here and is limited to equal and not
                // equal.
                default:
                    return Relation.EqualTo | Relation.NotEqualTo;
            }
        }
    }
}
