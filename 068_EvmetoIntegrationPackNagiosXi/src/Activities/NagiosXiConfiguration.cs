/*
 * The connection settings entered for the activities. Every property reads and writes straight
 * through to a single ServiceConfiguration. ActivityBase checks the required values and then hands
 * that same object to the API service.
 */
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities
{
    [ActivityData("Nagios XI Configuration")]
    public class NagiosXiConfiguration
    {
        /// <summary>
        /// The object is created along with this class and the property is get-only, so the
        /// instance passed to the service is the same one these setters filled.
        /// </summary>
        public ServiceConfiguration ServiceConfig { get; } = new ServiceConfiguration();

        [ActivityInput("Nagios XI Server URL")]
        [ActivityOutput("Nagios XI Server URL")]
        public string ServerUrl
        {
            get { return ServiceConfig.BaseServerUrl; }
            set { ServiceConfig.BaseServerUrl = value; }
        }

        [ActivityInput("User Name")]
        [ActivityOutput("User Name")]
        public string UserName
        {
            get { return ServiceConfig.UserName; }
            set { ServiceConfig.UserName = value; }
        }

        /// <summary>
        /// Password and Key are input only and masked in the designer. Unlike the URL and user
        /// name, they have no output attribute and are not published.
        /// </summary>
        [ActivityInput("Password", PasswordProtected = true)]
        public string Password
        {
            get { return ServiceConfig.Password; }
            set { ServiceConfig.Password = value; }
        }

        [ActivityInput("Key", PasswordProtected = true)]
        public string Key
        {
            get { return ServiceConfig.Key; }
            set { ServiceConfig.Key = value; }
        }

        /// <summary>
        /// The default is 100 seconds, and ActivityBase treats zero or a negative value as a
        /// missing setting.
        /// </summary>
        [ActivityInput("Timeout (sec)", Default = 100)]
        public int TimeoutSeconds
        {
            get { return ServiceConfig.TimeoutSeconds; }
            set { ServiceConfig.TimeoutSeconds = value; }
        }

        /// <summary>
        /// ActivityBase does not validate this flag; its value simply flows into the service
        /// configuration.
        /// </summary>
        [ActivityInput("Skip Certificate Validation", Default = false)]
        public bool SkipCertificateValidation
        {
            get { return ServiceConfig.SkipCertificateValidation; }
            set { ServiceConfig.SkipCertificateValidation = value; }
        }
    }
}
