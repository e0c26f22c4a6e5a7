/*
 * Adds one option per string in a sequence of integer-to-string pairs to an activity filter
 * builder, then returns that same builder so calls can chain.
 */
using System.Collections.Generic;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public static class ActivityFilterBuilderEx
    {
        public static IActivityFilterBuilder WithEnumOptions(
            this IActivityFilterBuilder source, IEnumerable<KeyValuePair<int, string>> values)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(values, nameof(values)).IsNotNull();

            foreach (var (key, value) in values)
            {
                // Each string serves as both the option and its display name.
                source.WithOption(value)
                    .WithDisplayName(value);
            }

            return source;
        }
    }
}
