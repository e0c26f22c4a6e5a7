/*
 * Holds the service base URL, which must be an absolute URI and defaults to ServiceUrlDefault, and
 * the token each request sends as a Bearer value.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    public class SolarWindsServiceConfig
    {
        public const string ServiceUrlDefault = "https://api.samanage.com";

        public SolarWindsServiceConfig()
        {
            ServiceUrl = ServiceUrlDefault;
        }

        public string UserToken { get; set; }
        public string ServiceUrl { get; set; }
    }
}
