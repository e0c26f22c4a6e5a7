/*
 * Settings object holding the server address, credentials, timeout and certificate-check switch
 * used by UrlBuilder and NagiosApiService; certificate checking defaults to on.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    public class ServiceConfiguration
    {
        public const bool SkipCertificateValidationDefault = false;

        public string BaseServerUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Ticket { get; set; }
        public string Key { get; set; }
        public int TimeoutSeconds { get; set; }
        public bool SkipCertificateValidation { get; set; }
    }
}
