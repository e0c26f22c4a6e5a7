/*
 * Setting key names kept as constants, so every lookup uses the same string.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class WebServiceProperties
    {
        public const string Url = "Url";
        public const string Credentials = "Credentials";
        public const string Timeout = "Timeout";
        public const string Proxy = "Proxy";
    }
}
