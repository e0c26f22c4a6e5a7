/*
 * Turns a get-entries request's query, field list and sort column into the strings the Helix
 * client sends, resolving names against the loaded form. An external query takes priority over the
 * internal query and the filters. Field and sort names that the form does not recognize are
 * dropped or replaced by a default instead of raising errors. The string overloads resolve a field
 * list or sort name without needing a request.
 */
using System.Linq;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public static class GetEntriesRequestExtensions
    {
        public static string ResolveQueryExpression(this GetEntriesRequest source, IHelixFormResource formResource)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(formResource, nameof(formResource));

            // If one is present, the exteral query overrides the filter.
            string query = source.ExternalQuery;
            if (!string.IsNullOrEmpty(query))
            {
                // Advanced Query - remap any specified field labels
                var queryMapper = new AdvancedQueryMapper(formResource);
                // The mapper receives the form, so it can map field labels in the query.
                return queryMapper.Map(query);
            }

            // Without an external query and with no filters, the internal query is returned as it
            // is, including when it is null.
            query = source.InternalQuery;
            if (source.Filters == null || source.Filters.Count == 0)
            {
                return query;
            }

            var queryBuilder = new QueryBuilder(formResource);

            string filtersQuery = queryBuilder.BuildQuery(source.Filters);
            if (string.IsNullOrEmpty(source.InternalQuery))
            {
                return filtersQuery;
            }

            // The parentheses keep the internal query's own operators grouped. For example,
            // internal query "A OR B" with filters F gives "(A OR B) AND F".
            return $"({source.InternalQuery}) AND {filtersQuery}";
        }

        public static string ResolveFieldsExpression(this GetEntriesRequest source, IHelixFormResource formResource)
        {
            return ResolveFieldsExpression(Ensure.Any.IsNotNull(source, nameof(source)).Fields, formResource);
        }

        public static string ResolveFieldsExpression(this string source, IHelixFormResource formResource)
        {
            Ensure.Any.IsNotNull(formResource, nameof(formResource));

            if (string.IsNullOrEmpty(source))
            {
                return null;
            }

            // Split the fields
            var labels = source.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries)
                               .Select(x => x.Trim());

            // Resolve the field names to field IDs
            var fields = labels.Where(x => formResource.TryGetField(x, out HelixField _))
                               .Select(x =>
                               {
                                   formResource.TryGetField(x, out HelixField field);
                                   return field.Id.ToString();
                               })
                               .ToList();

            // When nothing resolved, the result is null, the same as for empty input.
            if (!fields.Any())
            {
                return null;
            }

            // Join the fields up into a comma-separated list again
            return string.Join(",", fields);
        }

        public static string ResolveSortOrderField(this GetEntriesRequest source, IHelixFormResource formResource)
        {
            return ResolveSortOrderField(Ensure.Any.IsNotNull(source, nameof(source)).Sort, formResource);
        }

        public static string ResolveSortOrderField(this string source, IHelixFormResource formResource)
        {
            Ensure.Any.IsNotNull(formResource, nameof(formResource));

            // An empty or unresolvable sort name falls through to the field with id 1.
            if (!string.IsNullOrEmpty(source))
            {
                if (formResource.TryGetField(source, out HelixField field))
                {
                    return field.Name;
                }
            }

            // Default to ID
            return formResource.GetField(1).Name;
        }
    }
}
