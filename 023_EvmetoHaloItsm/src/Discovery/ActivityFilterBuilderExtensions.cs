using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System;

namespace Evmeto.HaloItsm.Discovery
{
    /// <summary>
    /// Picks the data type and allowed comparison operators for activity filters.
    /// </summary>
    public static class ActivityFilterBuilderExtensions
    {
        /// <summary>
        /// Specifies the data type of the filter.
        /// </summary>
        /// <typeparam name="T">The type of resource.</typeparam>
        /// <param name="source">The target object.</param>
        /// <returns>The original object.</returns>
        public static IActivityFilterBuilder WithDataType<T>(this IActivityFilterBuilder source)
        {
            var paramType = typeof(T);

            // The data type is set for every T; the operators chosen below depend only on whether
            // T is string, a date type, numeric or anything else.
            source.WithDataType(paramType);

            // See https://learn.microsoft.com/en-us/previous-versions/windows/desktop/sqlwpd/_pageui_date_comparison_operators
            if (typeof(string) == paramType)
            {
                return source.WithStringOperators();
            }

            // Both date types get only greater and less than, with no equality.
            if (typeof(DateTimeOffset) == paramType || typeof(DateTime) == paramType)
            {
                return source.WithDateTimeOperators();
            }

            // String and date checks come first, so only other types reach the numeric test.
            if (paramType.IsNumeric())
            {
                return source.WithNumericOperators();
            }

            return source.WithDefaultOperators();
        }

        /// <summary>
        /// Adds the comparison operators that can be used with date and time resource types.
        /// </summary>
        /// <param name="source">The target object.</param>
        /// <returns>The original object.</returns>
        /// <exception cref="ArgumentNullException">The source object was null.</exception>
        public static IActivityFilterBuilder WithDateTimeOperators(this IActivityFilterBuilder source)
        {
            return EnsureThat.Ensure.Any.IsNotNull(source)
                .WithOperators(FilterOperator.GreaterThan | FilterOperator.LessThan);
        }

        /// <summary>
        /// Adds the default equality operators used with all resource filters.
        /// </summary>
        /// <param name="source">The target object.</param>
        /// <returns>The original object.</returns>
        /// <exception cref="ArgumentNullException">The source object was null.</exception>
        public static IActivityFilterBuilder WithDefaultOperators(this IActivityFilterBuilder source)
        {
            return EnsureThat.Ensure.Any.IsNotNull(source).WithOperators(
                FilterOperator.EqualTo | FilterOperator.NotEqualTo);
        }

        /// <summary>
        /// Specifies the data type and operators for the filter based on the selected ticket field.
        /// </summary>
        /// <param name="source">The target object.</param>
        /// <param name="fieldType">The <see cref="Core.Models.FieldType"/> to use.</param>
        /// <returns>The original object.</returns>
        /// <exception cref="ArgumentNullException">The source object was null.</exception>
        public static IActivityFilterBuilder WithFieldType(this IActivityFilterBuilder source, Core.Models.FieldType fieldType)
        {
            // The operators come from the mapped .NET type, so every field type other than
            // checkbox, date/time and timespan is filtered as a string.
            var dataType = fieldType.GetDataType();
            var filterOperators = GetFilterOperators(dataType);

            return EnsureThat.Ensure.Any.IsNotNull(source)
                .WithDataType(dataType)
                .WithOperators(filterOperators);
        }

        /// <summary>
        /// Adds the comparison operators that can be used with resource types that
        /// implement IComparable.
        /// </summary>
        /// <param name="source">The target object.</param>
        /// <returns>The original object.</returns>
        /// <exception cref="ArgumentNullException">The source object was null.</exception>
        public static IActivityFilterBuilder WithNumericOperators(this IActivityFilterBuilder source)
        {
            return EnsureThat.Ensure.Any.IsNotNull(source).WithOperators(FilterOperator.EqualTo
                | FilterOperator.NotEqualTo
                | FilterOperator.GreaterThan
                | FilterOperator.GreaterThanOrEqualTo
                | FilterOperator.LessThan
                | FilterOperator.LessThanOrEqualTo);
        }

        /// <summary>
        /// Adds the operators that can be used with string and string-derived resource types.
        /// </summary>
        /// <param name="source">The target object.</param>
        /// <returns>The original object.</returns>
        /// <exception cref="ArgumentNullException">The source object was null.</exception>
        public static IActivityFilterBuilder WithStringOperators(this IActivityFilterBuilder source)
        {
            return EnsureThat.Ensure.Any.IsNotNull(source).WithOperators(FilterOperator.EqualTo
                | FilterOperator.NotEqualTo
                | FilterOperator.Contains
                | FilterOperator.DoesNotContain);
        }

        /// <summary>
        /// Specifies the data type and operators for the filter.
        /// </summary>
        /// <typeparam name="T">The type to use.</typeparam>
        /// <param name="source">The target object.</param>
        /// <returns>The original object.</returns>
        /// <exception cref="ArgumentNullException">The source object was null.</exception>
        public static IActivityFilterBuilder WithType<T>(this IActivityFilterBuilder source)
        {
            return WithType(source, typeof(T));
        }

        /// <summary>
        /// Specifies the data type and operators for the filter based on a [SmartOutput].
        /// </summary>
        /// <param name="source">The target object.</param>
        /// <param name="filterType">The <see cref="Type"/> to base the filter on.</param>
        /// <returns>The original object.</returns>
        /// <exception cref="ArgumentNullException">The source object was null.</exception>
        public static IActivityFilterBuilder WithType(this IActivityFilterBuilder source, Type filterType)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(source);

            return source
                .WithDataType(filterType)
                .WithOperators(GetFilterOperators(filterType));
        }

        /// <summary>
        /// Unlike WithDataType, strings get starts-with operators here instead of contains, and
        /// dates get Before and After.
        /// </summary>
        private static FilterOperator GetFilterOperators(Type filterType)
        {
            // See https://learn.microsoft.com/en-us/previous-versions/windows/desktop/sqlwpd/_pageui_text_comparison_operators
            if (filterType == typeof(string))
            {
                return FilterOperator.EqualTo
                    | FilterOperator.NotEqualTo
                    | FilterOperator.StartsWith
                    | FilterOperator.DoesNotStartWith;
            }
            else if (filterType.IsNumeric())
            {
                return FilterOperator.EqualTo
                    | FilterOperator.NotEqualTo
                    | FilterOperator.GreaterThan
                    | FilterOperator.GreaterThanOrEqualTo
                    | FilterOperator.LessThan
                    | FilterOperator.LessThanOrEqualTo;
            }
            else if (filterType == typeof(DateTimeOffset) || filterType == typeof(DateTime))
            {
                // Date types get only Before and After, with no equality operators.
                return FilterOperator.Before
                    | FilterOperator.After;
            }
            else
            {
                return FilterOperator.EqualTo
                    | FilterOperator.NotEqualTo;
            }
        }
    }
}
