/*
 * Turns named resources into the allowed options of a discovery parameter. Each option is keyed by
 * Id and shown by Name, and options are added in Name order.
 */
using Evmeto.HaloItsm.Core.Models;
using Evmeto.IntegrationModule.Discovery;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.HaloItsm.Discovery
{
    public static class DiscoveryParameterBuilderExtensions
    {
        public static IDiscoveryParameterBuilder WithAllowedValues<TResource>(this IDiscoveryParameterBuilder source, IEnumerable<TResource> items)
            where TResource : NamedResource
        {
            // A null builder or a null item sequence throws before any option is added.
            _ = EnsureThat.Ensure.Any.IsNotNull(source);
            _ = EnsureThat.Ensure.Any.IsNotNull(items);

            foreach (var item in items.OrderBy(x => x.Name))
            {
                source.WithOption(item.Id)
                      .WithDisplayName(item.Name);
            }

            return source;
        }
    }
}
