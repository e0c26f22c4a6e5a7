/*
 * Adds a "True"/"False" option list to a discovery parameter after a null check.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    internal static class DiscoveryParameterBuilderEx
    {
        public static IDiscoveryParameterBuilder WithBooleanBrowser(this IDiscoveryParameterBuilder source) =>
            Ensure.Any.IsNotNull(source, nameof(source)).WithOptions("True", "False");
    }
}
