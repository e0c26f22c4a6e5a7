/*
 * Adds request templates as options to a discovery parameter builder. Each template's Id is stored
 * as the option value and its Name is shown as the label. The builder is returned for chaining.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery
{
    internal static class DiscoveryParameterBuilderExtensions
    {
        public static IDiscoveryParameterBuilder WithRequestTemplates(this IDiscoveryParameterBuilder builder, IEnumerable<RequestTemplate> items)
        {
            EnsureThat.Ensure.Any.IsNotNull(builder, nameof(builder));
            EnsureThat.Ensure.Any.IsNotNull(items, nameof(items));

            foreach (var item in items)
            {
                // An empty sequence adds no options and returns the builder unchanged.
                builder.WithOption(item.Id).WithDisplayName(item.Name);
            }

            return builder;
        }
    }
}
