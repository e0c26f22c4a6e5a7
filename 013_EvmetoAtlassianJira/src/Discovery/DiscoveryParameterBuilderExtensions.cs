using EnsureThat;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Discovery;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public static class DiscoveryParameterBuilderExtensions
    {
        /// <summary>
        /// Sets the named resources using the names as the values.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="items">The items.</param>
        public static IDiscoveryParameterBuilder WithNamedResources(this IDiscoveryParameterBuilder builder, IEnumerable<NamedResource> items)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            // Unlike the JiraProject overload, the name is both the stored value and the shown
            // text.
            foreach (var item in items.OrderBy(x => x.Name))
            {
                builder.WithOption(item.Name);
            }

            return builder;
        }

        /// <summary>
        /// Sets the named resources using the keys as the value and the name as the display name
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="items">The items.</param>
        /// <returns>The input.</returns>
        public static IDiscoveryParameterBuilder WithNamedResources(this IDiscoveryParameterBuilder builder, IEnumerable<JiraProject> items)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            // Stores the project key and shows the project name; ordering is by name, so list
            // order can differ from key order.
            foreach (var item in items.OrderBy(x => x.Name))
            {
                builder.WithOption(item.Key).WithDisplayName(item.Name);
            }

            return builder;
        }

    }
}
