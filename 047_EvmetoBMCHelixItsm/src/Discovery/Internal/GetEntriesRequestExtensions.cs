/*
 * Turns a request's query, filters, field names and sort field into the strings used to query a
 * Helix form, resolving each name against the form resource.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.BMC.Helix.Itsm.Internal;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public static class GetEntriesRequestExtensions
    {
        /// <summary>
        /// Filters take precedence; a query is combined with them by AND. Example: query "x" and
        /// filters F give "(x) AND F". The query goes through AdvancedQueryMapper, alone or combined
        /// with filters. With neither, it returns null.
        /// </summary>
        public static string ResolveQuery(this GetEntriesRequest source, IHelixFormResource formResource)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(formResource, nameof(formResource));

            var rhs = !source.Query.IsNullOrEmpty()
                ? new AdvancedQueryMapper(formResource).Map(source.Query)
                : null;
            // A null or empty filter array returns the mapped query alone, which is null when no
            // query was given.
            if (source.Filters == null || source.Filters.Length == 0)
            {
                return rhs;
            }

            var builder = new QueryBuilder(formResource);
            var lhs = builder.BuildQuery(source.Filters);
            // If the query mapped to an empty string, the filter clause is returned without the
            // AND.
            return !string.IsNullOrEmpty(rhs)
                ? $"({rhs}) AND {lhs}"
                : lhs;
        }

        public static string ResolveFieldList(this GetEntriesRequest source, IHelixFormResource formResource) =>
            Ensure.Any.IsNotNull(source, nameof(source)).Fields.ToArray().ResolveFieldList(formResource);

        /// <summary>
        /// Names unknown to the form are skipped silently. ["Status", "Bogus"] gives "Status", and
        /// a list where no name is known gives null rather than an empty string.
        /// </summary>
        public static string ResolveFieldList(this string[] source, IHelixFormResource formResource)
        {
            Ensure.Any.IsNotNull(formResource, nameof(formResource));

            if (source == null || source.Length == 0)
            {
                return null;
            }

            var list = new List<string>();

            foreach (var name in source)
            {
                if (!formResource.TryGetField(name, out var field))
                {
                    continue;
                }

                // Stores the resolved field's Name, which may differ from the text the caller
                // passed in.
                list.Add(field.Name);
            }

            return !list.Any() ? null : string.Join(",", list);
        }

        public static string ResolveSortOrderField(this GetEntriesRequest source, IHelixFormResource formResource)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(formResource, nameof(formResource));

            // An unknown or empty sort name falls back to the form's field with ID 1. Null is
            // returned only when that field is absent too.
            var name = source.Sort;
            if (!string.IsNullOrEmpty(name) && formResource.TryGetField(name, out var field))
            {
                return field.Name;
            }

            if (formResource.TryGetField(1, out field))
            {
                return field.Name;
            }

            return null;
        }
    }
}
