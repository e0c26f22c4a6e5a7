/*
 * Fills an activity filter builder with one option per suggestion, sorted by display name, using
 * the suggestion's value with TrimQuotes applied as the option and its display name as the label.
 */
using EnsureThat;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Discovery;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public static class ActivityFilterBuilderExtensions
    {
        /// <summary>
        /// Applies options to the activity input.
        /// </summary>
        /// <param name="builder">The source</param>
        /// <param name="items">The suggestions</param>
        public static IActivityFilterBuilder WithAllowedValues(this IActivityFilterBuilder builder, IEnumerable<FieldAutomationCompleteSuggestions> items)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            // OrderBy is a stable sort, so suggestions with equal display names keep their
            // incoming order. A null items sequence throws here, after the builder check.
            foreach (var item in items.OrderBy(x => x.DisplayName))
            {
                builder.WithOption(item.Value.TrimQuotes()).WithDisplayName(item.DisplayName);
            }

            return builder;
        }
    }
}
