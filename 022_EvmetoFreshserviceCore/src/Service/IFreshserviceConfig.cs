/*
 * Exposes read-only connection settings: server URL, API key, timeout in seconds, a
 * certificate-validation switch and proxy address and credentials.
 */
namespace Evmeto.Freshservice.Core.Service
{
    public interface IFreshserviceConfig
    {
        string ServerUrl { get; }
        string ApiKey { get; }
        int RequestTimeoutSeconds { get; }
        bool SkipCertificateValidation { get; }
        string ProxyServerUrl { get; }
        string ProxyUser { get; }
        string ProxyPassword { get; }
        string ProxyDomain { get; }
    }
}
