using System;
using System.Collections.Generic;
using System.Reflection;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    public sealed class SmartFilterDesigner : SmartDesignerBase
    {
        private readonly IDesignContext _designContext;

        public SmartFilterDesigner(IDesignContext designContext)
        {
            _designContext = Ensure.Any.IsNotNull(designContext, nameof(designContext));
        }

        public void Design<T>() where T : ResourceBase
        {
            Discover<T>();
        }

        /// <summary>
        /// Called once per discovered property; only properties marked Filterable become filters.
        /// </summary>
        protected override void HandleProperty(Type sourceType, PropertyInfo property, DiscoveryPropertyAttribute discovery)
        {
            if (!discovery.Filterable)
            {
                // Skip this property if we aren't actively flagged to filter on it
                return;
            }

            var type = property.PropertyType;
            if (type.IsNullable())
            {
                // Nullable<T> properties are filtered as T, so int? gets the numeric operators.
                type = Nullable.GetUnderlyingType(type);
            }

            if (type == null)
            {
                // Unable to determine a type, so nothing to do here
                return;
            }

            IEnumerable<object> options = GetSmartPropertyOptions(sourceType, discovery.OptionsSource);

            FilterOperator operators = GetFilterOperators(type);

            // The exclusions only clear bits, so excluding relational operators from a date
            // property leaves Before and After in place.
            if (discovery.ExcludeEqualityFilters)
                operators &= ~(FilterOperator.Equal | FilterOperator.NotEqual);

            if (discovery.ExcludeRelationalFilters)
                operators &= ~(FilterOperator.LessThan |
                               FilterOperator.LessThanOrEqual |
                               FilterOperator.GreaterThanOrEqual |
                               FilterOperator.GreaterThan);

            // DateTimeOffset is presented as DateTime while keeping the date operators, so both
            // kinds of date property look the same to the user.
            _designContext.AddFilter(property.Name)
                          .WithDataType(type == typeof(DateTimeOffset) ? typeof(DateTime) : type)
                          .WithOptions(options)
                          .WithOperators(operators);
        }

        /// <summary>
        /// Picks operators by data type: dates get Before and After, numbers get equality plus
        /// relational, strings get equality plus text matching, and anything else gets equality
        /// only.
        /// </summary>
        private static FilterOperator GetFilterOperators(Type type)
        {
            if (type == typeof(DateTimeOffset) || type == typeof(DateTime))
            {
                // Date filters include everything before or after a certain date.

                return FilterOperator.Before |
                       FilterOperator.After;
            }

            if (type.IsNumeric())
            {
                // Numeric filters normally mean something to the user, for instance a server with higher than 10 CPU usage (GreaterThan), or a folder
                // not containing more than 1000 files (LessThanOrEqual), and so on.

                return FilterOperator.Equal |
                       FilterOperator.NotEqual |
                       FilterOperator.GreaterThanOrEqual |
                       FilterOperator.GreaterThan |
                       FilterOperator.LessThanOrEqual |
                       FilterOperator.LessThan;
            }

            if (type == typeof(String))
            {
                // String operations can contain specific checks for the start (StartsWith), end (EndsWith), or anywhere (Contains) within the property
                // to determine inclusion.

                return FilterOperator.Equal |
                       FilterOperator.NotEqual |
                       FilterOperator.Contains |
                       FilterOperator.NotContains |
                       FilterOperator.EndsWith |
                       FilterOperator.StartsWith;
            }

            // All other types just get equality operations
            return FilterOperator.Equal |
                   FilterOperator.NotEqual;
        }
    }
}
