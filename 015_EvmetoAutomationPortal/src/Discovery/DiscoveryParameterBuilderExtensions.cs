/*
 * Sets up a discovery parameter as a boolean choice: the options are the framework's "True" and
 * "False" strings, and WithValue is given "False".
 */
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    internal static class DiscoveryParameterBuilderExtensions
    {
        public static IDiscoveryParameterBuilder WithBoolBrowser(this IDiscoveryParameterBuilder source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            return source.WithOptions(bool.TrueString, bool.FalseString )
                .WithValue(bool.FalseString);
        }
    }
}
