/*
 * Reads a required property from a finalize context and builds the DiscoveryException messages for
 * missing values.
 */
using System;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public static class FinalizeContextEx
    {
        /// <summary>
        /// Throws when the key is absent or its value is null. An empty value passes.
        /// </summary>
        public static string GetMandatoryProperty(this IFinalizeContext finalizeContext, string name) =>
            finalizeContext.Properties.GetValueOrDefault(name) ?? throw MissingPropertyException(name);

        private static Exception MissingConnectionFieldException(string name) =>
            new DiscoveryException($"You must provide a value for the connection field '{name}'");

        private static Exception MissingPropertyException(string name) =>
            new DiscoveryException($"You must provide a value for the discovery property '{name}'");
    }
}
