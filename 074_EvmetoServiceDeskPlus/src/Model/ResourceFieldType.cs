/*
 * Lists the kinds of value a resource field can hold, and maps each kind to the filter operators a
 * search can use, to whether it is a complex type, and to the .NET type its values take. Each
 * mapping is a switch whose default branch catches every kind it does not list; for example,
 * Boolean gets the Default operators and Unknown gets object as its data type.
 */
using System;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// How the UI should render the field.
    /// </summary>
    public enum ResourceFieldType
    {
        /// <summary>
        /// Member names are persisted: ResourceFieldInfoConverter writes them lowercased and parses
        /// them ignoring case, so after a member is renamed, stored values using the old name read
        /// back as String.
        /// </summary>
        Boolean,
        String,
        Integer,
        Long,
        Double,
        DateTime,
        TimeDiff,
        Html,

        // Complex types
        Reference,

        /// <summary>
        /// These members are complex as well: IsComplexType returns true for Reference through
        /// ServiceApprovers, but not for Unknown.
        /// </summary>
        Resolution,
        ClosureInfo,
        LinkedToRequest,
        OnHoldScheduler,
        ServiceApprovers,
        Unknown
    }

    public static class ResourceFieldTypeEx
    {
        public static FilterOperator GetFilterOperators(this ResourceFieldType value)
        {
            switch (value)
            {
                case ResourceFieldType.String:
                case ResourceFieldType.Html:
                    return FilterOperator.String;

                case ResourceFieldType.Integer:
                case ResourceFieldType.Long:
                case ResourceFieldType.Double:
                case ResourceFieldType.DateTime:
                case ResourceFieldType.TimeDiff:
                    // Dates and time spans are grouped with the numbers here, so they get numeric
                    // operators.
                    return FilterOperator.Numeric;

                default:
                    return FilterOperator.Default;
            }
        }

        public static bool IsComplexType(this ResourceFieldType value)
        {
            switch (value)
            {
                case ResourceFieldType.Reference:
                case ResourceFieldType.Resolution:
                case ResourceFieldType.ClosureInfo:
                case ResourceFieldType.LinkedToRequest:
                case ResourceFieldType.OnHoldScheduler:
                case ResourceFieldType.ServiceApprovers:
                    return true;

                default:
                    return false;
            }
        }

        public static Type GetDataType(this ResourceFieldType value)
        {
            switch (value)
            {
                case ResourceFieldType.Boolean:
                    return typeof(bool);

                case ResourceFieldType.String:
                case ResourceFieldType.Html:
                    return typeof(string);

                case ResourceFieldType.Integer:
                    return typeof(int);

                case ResourceFieldType.Long:
                    return typeof(long);

                case ResourceFieldType.Double:
                    return typeof(double);

                case ResourceFieldType.DateTime:
                    // DateTime maps to DateTimeOffset rather than DateTime, so a value keeps its
                    // offset.
                    return typeof(DateTimeOffset);

                case ResourceFieldType.TimeDiff:
                    return typeof(TimeSpan);

                default:
                    return typeof(object);
            }
        }
    }
}
