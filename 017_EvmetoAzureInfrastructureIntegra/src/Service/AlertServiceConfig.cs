/*
 * Pairs the Azure credentials config passed in with a proxy config that starts as a default
 * ProxyServerConfig instance.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class AlertServiceConfig
    {
        public AlertServiceConfig(AzureServiceConfig azureServiceConfig)
        {
            AzureServiceConfig = azureServiceConfig;
        }

        public AzureServiceConfig AzureServiceConfig { get; }
        public ProxyServerConfig ProxyServerConfig { get; } = new ProxyServerConfig();
    }
}
