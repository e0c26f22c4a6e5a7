/*
 * Reads connection properties from a finalize context and builds a cloud authenticator from them.
 * Mandatory reads throw a DiscoveryException naming the field when it is absent or empty, while
 * optional reads give an empty string for an absent key. GetAuthenticator relies on the mandatory
 * read for each of its four credential fields.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Core;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal static class FinalizeContextExtensions
    {
        public static string GetMandatoryConnectionValue(this IFinalizeContext context, string propertyName)
        {
            Ensure.Any.IsNotNull(context, nameof(context));
            Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

            // On a missing key TryGetValue leaves propertyValue null, so a missing key and an
            // empty value both reach the same throw. For example, with no "DomainUrl" key the
            // error reads "You must provide a value for the connection field 'DomainUrl'."
            context.Properties.TryGetValue(propertyName, out string propertyValue);

            return string.IsNullOrEmpty(propertyValue) ? throw MandatoryConnectionFieldNotFoundException(propertyName) : propertyValue;
        }

        /// <summary>
        /// An absent key gives string.Empty. A present key's value is returned as stored, so a
        /// stored null comes back null. The body is the same as GetConnectionValue.
        /// </summary>
        public static string GetConnectionField(this IFinalizeContext finaliseContext, string propertyName)
        {
            Ensure.Any.IsNotNull(finaliseContext, nameof(finaliseContext));
            Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

            return !finaliseContext.Properties.TryGetValue(propertyName, out string propertyValue) ? string.Empty : propertyValue;
        }

        public static string GetConnectionValue(
            this IFinalizeContext context,
            string propertyName)
        {
            Ensure.Any.IsNotNull(context, nameof(context));
            Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

            return !context.Properties.TryGetValue(propertyName, out string propertyValue) ? string.Empty : propertyValue;
        }

        /// <summary>
        /// The four mandatory values are read in initializer order: AccountServerUrl, then
        /// ClientId, then ClientSecret, then RefreshToken. When several are missing, only the first
        /// is reported. Scope and RedirectUri are fixed constants, not connection fields.
        /// </summary>
        public static IAuthenticator GetAuthenticator(
            this IFinalizeContext context)
        {
            return new CloudAuthenticator(new ServiceDeskPlusCloudOptions
            {
                AuthorizationUrl = context.GetMandatoryConnectionValue("AccountServerUrl"),
                ClientId = context.GetMandatoryConnectionValue("ClientId"),
                ClientSecret = context.GetMandatoryConnectionValue("ClientSecret"),
                RefreshToken = context.GetMandatoryConnectionValue("RefreshToken"),
                Scope = "SDPOnDemand.requests.ALL,SDPOnDemand.assets.ALL,SDPOnDemand.setup.ALL,SDPOnDemand.general.ALL,SDPOnDemand.projects.ALL,SDPOnDemand.Users.ALL",
                RedirectUri = "https://www.zoho.com"
            });
        }

        private static DiscoveryException MandatoryConnectionFieldNotFoundException(string fieldName)
        {
            return new DiscoveryException($"You must provide a value for the connection field '{fieldName}'.");
        }
    }
}
