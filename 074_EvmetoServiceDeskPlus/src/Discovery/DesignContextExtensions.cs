/*
 * Reads connection values from a design context's properties and builds a cloud authenticator from
 * them. GetMandatoryConnectionValue throws a DiscoveryException when a value is absent or empty.
 * GetConnectionField returns an empty string only when the key is absent. GetAuthenticator needs
 * all four of its mandatory fields before it builds anything.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Core;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Discovery
{
    internal static class DesignContextExtensions
    {
        public static string GetMandatoryConnectionValue(this IDesignContext designContext, string propertyName)
        {
            EnsureThat.Ensure.Any.IsNotNull(designContext, nameof(designContext));
            EnsureThat.Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

            // The TryGetValue result is ignored. A missing key leaves value null, and the empty
            // check below treats that the same as an empty string.
            designContext.Properties.TryGetValue(propertyName, out var value);

            if (!value.IsNullOrEmpty())
            {
                return value;
            }

            throw MandatoryConnectionFieldNotFoundException(propertyName);
        }

        public static string GetConnectionField(this IDesignContext designContext, string propertyName)
        {
            EnsureThat.Ensure.Any.IsNotNull(designContext, nameof(designContext));
            EnsureThat.Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

            // A key that is present with a null value returns null here, not string.Empty.
            if (!designContext.Properties.TryGetValue(propertyName, out var value))
                return string.Empty;

            return value;
        }

        public static IAuthenticator GetAuthenticator(this IDesignContext context)
        {
            // The initializer reads the fields in the listed order, so the first missing one
            // throws and the error names only that field. Scope and redirect values are fixed here
            // rather than read from the context.
            var authenticator = new CloudAuthenticator(new ServiceDeskPlusCloudOptions
            {
                AuthorizationUrl = context.GetMandatoryConnectionValue("AccountServerUrl"),
                ClientId = context.GetMandatoryConnectionValue("ClientId"),
                ClientSecret = context.GetMandatoryConnectionValue("ClientSecret"),
                RefreshToken = context.GetMandatoryConnectionValue("RefreshToken"),
                Scope = "SDPOnDemand.requests.ALL,SDPOnDemand.assets.ALL,SDPOnDemand.setup.ALL,SDPOnDemand.general.ALL,SDPOnDemand.projects.ALL,SDPOnDemand.Users.ALL",
                RedirectUri = "https://www.zoho.com"
            });

            return authenticator;
        }

        private static DiscoveryException MandatoryConnectionFieldNotFoundException(string fieldName)
        {
            return new DiscoveryException($"You must provide a value for the connection field '{fieldName}'.");
        }
    }
}
