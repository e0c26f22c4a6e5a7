using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Adds extension methods for the <see cref="RemedyDataType"/> enum
    /// </summary>
    public static class RemedyDataTypeExtensions
    {
        /// <summary>
        /// Indicates whether the <see cref="RemedyDataType"/> represents a supported data type
        /// </summary>
        /// <param name="source">The source data type</param>
        /// <returns>
        ///   <c>true</c> if the specified data type is supported; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSupported(this RemedyDataType source)
        {
            // Only these types are supported; every other RemedyDataType returns false.
            switch (source)
            {
                case RemedyDataType.Integer:
                case RemedyDataType.Real:
                case RemedyDataType.Character:
                case RemedyDataType.Diary:
                case RemedyDataType.Enum:
                case RemedyDataType.JulianDate:
                case RemedyDataType.Bitmask:
                case RemedyDataType.Decimal:
                case RemedyDataType.Currency:
                case RemedyDataType.Date:
                case RemedyDataType.TimeOfDay:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Indicates whether a data type represents a numeric field
        /// </summary>
        /// <param name="source">The source data type</param>
        /// <returns>
        ///   <c>true</c> if the specified data type is numeric; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNumeric(this RemedyDataType source)
        {
            // Currency and Enum are absent here, so GenerateQuery quotes their values while Currency
            // still gets range relations.
            switch (source)
            {
                case RemedyDataType.Integer:
                case RemedyDataType.Real:
                case RemedyDataType.JulianDate:
                case RemedyDataType.Bitmask:
                case RemedyDataType.Decimal:
                case RemedyDataType.Date:
                case RemedyDataType.TimeOfDay:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns a filter relation suitable for the Remedy data type
        /// </summary>
        /// <param name="source">The remedy data type</param>
        /// <returns>A <see cref="Relation"/> value that can be used with the Filter activity</returns>
        public static Relation GetFilterRelations(this RemedyDataType source)
        {
            switch (source)
            {
                case RemedyDataType.Integer:
                case RemedyDataType.Real:
                case RemedyDataType.JulianDate:
                case RemedyDataType.Bitmask:
                case RemedyDataType.Decimal:
                case RemedyDataType.Currency:
                case RemedyDataType.Date:
                case RemedyDataType.TimeOfDay:
                    // Numeric, date and money types get equality and ordering only; no pattern
                    // matching is offered.
                    return Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo;
                case RemedyDataType.Diary:
                    // Diary fields allow only pattern and substring tests; plain equality is not
                    // offered.
                    return Relation.Matches | Relation.DoesNotMatch | Relation.Contains | Relation.DoesNotContain;
                case RemedyDataType.Character:
                    return Relation.EqualTo | Relation.NotEqualTo | Relation.Matches | Relation.DoesNotMatch | Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.DoesNotContain;
                default:
                    // Enum and any unlisted type fall back to equality only.
                    return Relation.EqualTo | Relation.NotEqualTo;
            }
        }
    }
}
