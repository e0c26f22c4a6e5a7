/*
 * Turns an execution context's inputs and filters into a service Query. BuildQuery sets fixed
 * flags and takes the batch size from configuration. It then copies the optional group, domain,
 * sort and limit inputs, and adds one parameter per filter. Subclasses decide how display names
 * map to internal property names and types, and whether a date field is local time. The base class
 * converts values by type and relations to operator tokens.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
{
    public abstract class QueryBuilder
    {
        /// <summary>
        /// Dates are sent with milliseconds and a literal Z. That is why local-time fields are
        /// converted to UTC before formatting.
        /// </summary>
        public const string DateTimeFormatApiUtc = "yyyy-MM-ddTHH:mm:ss.fffZ";

        protected IExecuteContext Ctx { get; private set; }

        protected QueryBuilder(IExecuteContext ctx)
        {
            Ctx = ctx;
        }

        protected Query BuildQuery()
        {
            // MaxQueryResults comes from configuration. It is set independently of the Max Results
            // input, which is assigned to MaxTotalResults below.
            var query = new Query
            {
                FullResultSet = true,
                CaseSensitive = true,
                MaxQueryResults = Ctx.Service.Config.MaxBatchResults
            };

            if (Ctx.ContainsInput("Device Group"))
                query.Group = Ctx["Device Group"].AsString();

            if (Ctx.ContainsInput("Virtual Domain"))
                query.Domain = Ctx["Virtual Domain"].AsString();

            // Sort Order is read only when Sort By is present. The sort field goes through
            // GetInternalName just like filter names.
            if (Ctx.ContainsInput("Sort By"))
            {
                var sortField = Ctx["Sort By"].AsString();
                var sortOrder = Ctx["Sort Order"].AsString();
                query.SortBy(GetInternalName(sortField), sortOrder);
            }

            if (Ctx.ContainsInput("Max Results"))
                query.MaxTotalResults = Ctx["Max Results"].AsInt32();


            // With no filter collection, the query carries only the inputs copied above.
            if (Ctx.ActivityFilters == null)
                return query;

            foreach (var filter in Ctx.ActivityFilters)
            {
                // Each filter contributes a name, operator and value in the service's vocabulary.
                // Example in AlarmQueryBuilder: Category EqualTo a chosen display name becomes
                // Category's internal name plus ".value", the operator eq, and the internal
                // category name.
                var filterName = GetInternalName(filter.Name);
                var operationFunction = GetOperatorFunction(filter);
                var filterExpression = new QueryParamFilterExpression(GetInternalValue(filter), operationFunction);
                query.AddQueryParamValue(filterName, filterExpression);
            }

            return query;
        }

        protected abstract bool IsLocalDateTime(string displayName);

        protected abstract string GetInternalName(string displayName);

        protected abstract Type GetInternalType(string displayName);

        /// <summary>
        /// Default conversion by property type. Booleans are lower-cased, so "True" becomes "true".
        /// DateTime values go through GetDateTimeValue. Enums become the member's integer value as
        /// text, so a member defined as 2 becomes "2". Anything else is passed as its text.
        /// </summary>
        protected virtual string GetInternalValue(IFilterCriteria filterCriteria)
        {
            var t = GetInternalType(filterCriteria.Name);
            if (t == typeof (bool))
                return filterCriteria.Value.AsString().ToLower();

            if (t == typeof (DateTime))
                return GetDateTimeValue(filterCriteria);

            // Enum.Parse matches the name case-sensitively and throws ArgumentException for an
            // unknown name.
            if (t.IsEnum)
                return ((int)Enum.Parse(t, filterCriteria.Value.AsString())).ToString(CultureInfo.InvariantCulture);

            return filterCriteria.Value.AsString();
        }

        private string GetDateTimeValue(IFilterCriteria filterCriteria)
        {
            var dt = filterCriteria.Value.AsDateTime();
            // Only fields the subclass marks as local are converted to UTC. Other fields are
            // formatted as given.
            if (IsLocalDateTime(filterCriteria.Name))
                dt = dt.ToUniversalTime();

            return dt.ToString(DateTimeFormatApiUtc, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps the Orchestrator relation to the service's operator token. A relation outside the
        /// ten handled here throws InvalidFilterRelation.
        /// </summary>
        private static string GetOperatorFunction(IFilterCriteria filterCriteria)
        {
            switch (filterCriteria.Relation)
            {
                case Relation.EqualTo:
                    // The literal text $null turns EqualTo into isNull and NotEqualTo into
                    // notIsNull. For example, MAC Address NotEqualTo $null yields notIsNull.
                    return !IsNullStringValue(filterCriteria) ? "eq" : "isNull";
                case Relation.NotEqualTo:
                    return !IsNullStringValue(filterCriteria) ? "ne" : "notIsNull";
                case Relation.Contains:
                    return "contains";
                case Relation.DoesNotContain:
                    return "notContains";
                case Relation.GreaterThan:
                    return "gt";
                case Relation.GreaterThanOrEqualTo:
                    return "ge";
                case Relation.LessThan:
                    return "lt";
                case Relation.LessThanOrEqualTo:
                    return "le";
                case Relation.StartsWith:
                    return "startsWith";
                case Relation.EndsWith:
                    return "endsWith";

                default:
                    throw ExceptionFactory.InvalidFilterRelation(filterCriteria.Relation);
            }
        }

        private static bool IsNullStringValue(IFilterCriteria filterCriteria)
        {
            return filterCriteria != null && filterCriteria.Value != null && filterCriteria.Value.AsString() == "$null";
        }
    }
}
