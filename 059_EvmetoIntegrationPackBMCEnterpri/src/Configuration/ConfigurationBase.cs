/*
 * Exposes the web-service connection settings as framework inputs and outputs, storing each one
 * directly in one WebServiceConfig that activities hand to their design and execution contexts.
 */
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Configuration
{
    public class ConfigurationBase
    {
        /// <summary>
        /// Created with the object and never replaced, since it has no setter; every property below
        /// reads and writes through it.
        /// </summary>
        public WebServiceConfig WebServiceConfig { get; } = new WebServiceConfig();

        [ActivityInput("Enterprise Manager Host")]
        [ActivityOutput("Enterprise Manager Host")]
        public string Host
        {
            get { return WebServiceConfig.Host; }
            set { WebServiceConfig.Host = value; }
        }

        /// <summary>
        /// Port is held as text, not as a number, and defaults to WebServiceConfig.DefaultPort.
        /// </summary>
        [ActivityInput("Enterprise Manager Port", Default = WebServiceConfig.DefaultPort)]
        [ActivityOutput("Enterprise Manager Port")]
        public string Port
        {
            get { return WebServiceConfig.Port; }
            set { WebServiceConfig.Port = value; }
        }

        [ActivityInput("Web Service Timeout (minutes)", Default = WebServiceConfig.DefaultTimeoutMinutes)]
        [ActivityOutput("Web Service Timeout (minutes)")]
        public int WebServiceTimeout
        {
            get { return WebServiceConfig.TimeoutMinutes; }
            set { WebServiceConfig.TimeoutMinutes = value; }
        }

        [ActivityInput("Protocol")]
        [ActivityOutput("Protocol")]
        public string Protocol
        {
            get { return WebServiceConfig.Protocol; }
            set { WebServiceConfig.Protocol = value; }
        }

        [ActivityInput("Skip Certificate Validation", Default = false)]
        [ActivityOutput("Skip Certificate Validation")]
        public bool SkipCertificateValidation
        {
            get { return WebServiceConfig.SkipCertificateValidation; }
            set { WebServiceConfig.SkipCertificateValidation = value; }
        }
    }
}
