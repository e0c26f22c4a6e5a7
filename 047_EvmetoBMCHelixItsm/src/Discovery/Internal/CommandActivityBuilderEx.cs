/*
 * Adds a shortcut for command activity builders that sets a parameter and routes it to a parameter
 * with the same name.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public static class CommandActivityBuilderEx
    {
        public static ICommandActivityBuilder PassThru(
            this ICommandActivityBuilder source,
            string parameterName)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(parameterName, nameof(parameterName)).IsNotNullOrEmpty();

            // Passes one name to both SetParameter and ToParameter, so "id" maps onto "id".
            return source.SetParameter(parameterName)
                .ToParameter(parameterName);
        }
    }
}
