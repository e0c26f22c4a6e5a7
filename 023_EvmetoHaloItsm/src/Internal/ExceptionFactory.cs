/*
 * Builds the DiscoveryException reported when a named configuration field has no value.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Internal
{
    internal static class ExceptionFactory
    {
        public static DiscoveryException EmptyConnectionFieldException(string name) =>
            new DiscoveryException($"You must provide a value for the configuration field '{name}'");
    }
}
