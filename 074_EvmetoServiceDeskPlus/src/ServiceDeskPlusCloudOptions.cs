/*
 * Holds the settings for the cloud refresh-token grant; all six values go into the token request
 * and into the authenticator's cache key.
 */
namespace Evmeto.ServiceDeskPlus
{
    public sealed class ServiceDeskPlusCloudOptions
    {
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string RefreshToken { get; set; }

        public string AuthorizationUrl { get; set; }

        public string Scope { get; set; }

        public string RedirectUri { get; set; }
    }
}
