/*
 * Holds the connection settings for the activity. Every settable property except UseLegacyApi
 * reads and writes straight through to one OrchestratorServiceConfiguration instance, so values
 * the platform assigns to these inputs end up in ServiceConfiguration, where code holding that
 * object sees them.
 */
using Evmeto.IntegrationPack.RunbookManagement.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    [ActivityData("Runbook Management")]
    public class ConfigurationData
    {
        [ActivityInput("Web Service URL")]
        [ActivityOutput("Web Service URL", "URL used to integrate with Orchestrator web services")]
        public string WebService { get { return ServiceConfiguration.ServiceUrl; } set { ServiceConfiguration.ServiceUrl = value; } }

        [ActivityInput("Username")]
        [ActivityOutput("Username", "Username used to login to the web service")]
        public string Username { get { return ServiceConfiguration.Username; } set { ServiceConfiguration.Username = value; } }

        [ActivityInput("Domain")]
        [ActivityOutput("Domain", "Name of the domain")]
        public string Domain { get { return ServiceConfiguration.Domain; } set { ServiceConfiguration.Domain = value; } }

        /// <summary>
        /// Unlike the other settings, it has no ActivityOutput attribute, so the password is not
        /// offered as published data.
        /// </summary>
        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get { return ServiceConfiguration.Password; } set { ServiceConfiguration.Password = value; } }

        [ActivityInput("Skip Certificate Validation", Default = false)]
        public bool SkipCertificateValidation
        {
            get { return ServiceConfiguration.SkipCertificateValidation; }
            set { ServiceConfiguration.SkipCertificateValidation = value; }
        }

        /// <summary>
        /// This property is getter-only and is created with the object, so the forwarding
        /// properties above always share this single instance.
        /// </summary>
        public OrchestratorServiceConfiguration ServiceConfiguration { get; } = new OrchestratorServiceConfiguration();

        [ActivityInput("Use Legacy Web Service", Default = true)]
        public bool UseLegacyApi { get; set; } = true;
    }
}
